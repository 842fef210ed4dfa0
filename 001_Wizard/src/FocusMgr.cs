/*
 * Tracks in a static flag whether the app is focused and not paused; it starts true, and the
 * object survives scene loads.
 */
using UnityEngine;
using mixpanel;

public class FocusMgr : MonoBehaviour
{
    public static bool HasFocus { get { return _hasFocus; } }
    private static bool _hasFocus = true;
    void Awake()
    {
        DontDestroyOnLoad(base.gameObject);
    }

    void OnApplicationFocus(bool focus)
    {
        _hasFocus = focus;
    }

    void OnApplicationPause(bool pause)
    {
        _hasFocus = !pause;
    }

}
