// Stand-in for CriWare's CriAtomExPlayer: the player behind a CriAtomSource. It keeps its fader
// settings and start time, and hands out a playback for each start; nothing is played.
public class CriAtomExPlayer
{
    private uint mNextId = 1;

    private bool faderAttached;
    private int fadeInTime;
    private int fadeOutTime;
    private int fadeInStartOffset;
    private long startTime;

    public void AttachFader()
    {
        faderAttached = true;
    }

    public void ResetFaderParameters()
    {
        fadeInTime = 0;
        fadeOutTime = 0;
        fadeInStartOffset = 0;
    }

    /// <summary>
    /// Fade-out time in milliseconds.
    /// </summary>
    public void SetFadeOutTime(int ms)
    {
        fadeOutTime = ms;
    }

    public void SetFadeInTime(int ms)
    {
        fadeInTime = ms;
    }

    public void SetFadeInStartOffset(int ms)
    {
        fadeInStartOffset = ms;
    }

    /// <summary>
    /// Where the next start begins, in milliseconds.
    /// </summary>
    public void SetStartTime(long ms)
    {
        startTime = ms;
    }

    /// <summary>
    /// Hands the player's current settings (volume ...) to a playback; nothing plays to take them.
    /// </summary>
    public void Update(CriAtomExPlayback playback)
    {
    }

    internal CriAtomExPlayback Start(string cueSheet, string cueName, int cueId)
    {
        return new CriAtomExPlayback(mNextId++);
    }

    internal void Stop()
    {
    }
}
