// Stand-in for CriWare's CriAtomExCategory: the volume, mute and pause state of each sound
// category by name, kept as state.
using System.Collections.Generic;

public static class CriAtomExCategory
{
    private static readonly Dictionary<string, float> mVolumes = new Dictionary<string, float>();
    private static readonly HashSet<string> mMuted = new HashSet<string>();
    private static readonly HashSet<string> mPaused = new HashSet<string>();

    public static void SetVolume(string name, float volume)
    {
        mVolumes[name] = volume;
    }

    public static void Mute(string name, bool mute)
    {
        if (mute) mMuted.Add(name);
        else mMuted.Remove(name);
    }

    public static void Pause(string name, bool sw)
    {
        if (sw) mPaused.Add(name);
        else mPaused.Remove(name);
    }
}
