// Stand-in for CriWare's CriAtomServer: the component that the sound library runs in once it is
// initialised (see CriWareInitializer); it tells its listeners when the application is paused or
// resumed, before and after it pauses or resumes the sound.
using System;
using UnityEngine;

public class CriAtomServer : MonoBehaviour
{
    private static CriAtomServer _instance;

    public Action<bool> onApplicationPausePreProcess;
    public Action<bool> onApplicationPausePostProcess;

    internal static void CreateInstance()
    {
        if (_instance != null) return;
        var go = new GameObject("CriAtomServer");
        DontDestroyOnLoad(go);
        _instance = go.AddComponent<CriAtomServer>();
    }

    void OnApplicationPause(bool pause)
    {
        if (onApplicationPausePreProcess != null) onApplicationPausePreProcess(pause);
        if (onApplicationPausePostProcess != null) onApplicationPausePostProcess(pause);
    }

    void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }
}
