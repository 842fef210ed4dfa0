// Stand-in for CriWare's CriAtomExPlayback: the handle of one start of a player. Nothing is played,
// so it never has played samples to report.
public struct CriAtomExPlayback
{
    public uint id;

    public CriAtomExPlayback(uint id)
    {
        this.id = id;
    }

    /// <summary>
    /// The samples played so far and the sampling rate; false while nothing has been played.
    /// </summary>
    public bool GetNumPlayedSamples(out long numSamples, out int samplingRate)
    {
        numSamples = 0;
        samplingRate = 0;
        return false;
    }
}
