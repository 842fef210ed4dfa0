// Stand-in for CriWare's CriAtomSource: the component that plays a cue of a cue sheet. It keeps
// what is set (cue, sheet, volume, loop, AISAC values) and its playing state, and plays nothing:
// a cue that doesn't loop has ended by the next frame; a looping one plays until stopped.
using System.Collections.Generic;
using UnityEngine;

public class CriAtomSource : MonoBehaviour
{
    public enum Status
    {
        Stop,
        Prep,
        Playing,
        PlayEnd,
        Error,
    }

    public string cueName = "";
    public string cueSheet = "";
    public bool playOnStart = false;
    public bool loop = false;
    public bool use3dPositioning = true;
    public float volume = 1f;

    private CriAtomExPlayer mPlayer;
    private Status mStatus = Status.Stop;
    private bool mPaused = false;
    private readonly Dictionary<string, float> mAisac = new Dictionary<string, float>();

    public CriAtomExPlayer player
    {
        get
        {
            if (mPlayer == null) mPlayer = new CriAtomExPlayer();
            return mPlayer;
        }
    }

    public Status status { get { return mStatus; } }

    void Start()
    {
        if (playOnStart) Play();
    }

    void Update()
    {
        if (mPaused) return;
        if (mStatus == Status.Prep) mStatus = Status.Playing;
        else if (mStatus == Status.Playing && !loop) mStatus = Status.PlayEnd;
    }

    public CriAtomExPlayback Play()
    {
        return Play(cueName);
    }

    public CriAtomExPlayback Play(string cueName)
    {
        this.cueName = cueName;
        return Begin(cueName, -1);
    }

    public CriAtomExPlayback Play(int cueId)
    {
        return Begin(null, cueId);
    }

    private CriAtomExPlayback Begin(string cue, int cueId)
    {
        mPaused = false;
        mStatus = Status.Prep;
        return player.Start(cueSheet, cue, cueId);
    }

    public void Stop()
    {
        mPaused = false;
        mStatus = Status.Stop;
        player.Stop();
    }

    public void Pause(bool sw)
    {
        mPaused = sw;
    }

    public void SetAisacControl(string controlName, float value)
    {
        mAisac[controlName] = value;
    }
}
