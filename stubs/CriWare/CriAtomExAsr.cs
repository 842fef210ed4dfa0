// Stand-in for CriWare's CriAtomExAsr: the mixer's buses and what their analyser measures.
public static class CriAtomExAsr
{
    /// <summary>
    /// The levels of a bus, one per channel.
    /// </summary>
    public class BusAnalyzerInfo
    {
        public float[] peakLevels = new float[8];
    }
}
