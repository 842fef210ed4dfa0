// Stand-in for CriWare's CriAtomEx: the types that describe cues.
public static class CriAtomEx
{
    /// <summary>
    /// What a cue sheet says of one cue; its length in milliseconds.
    /// </summary>
    public struct CueInfo
    {
        public long length;
    }
}
