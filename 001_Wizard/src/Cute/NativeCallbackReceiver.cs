/*
 * Collects screen-capture callbacks in a multicast delegate and invokes them when OnScreenCapture
 * is called. Its lifecycle and battery hooks do nothing.
 */
using UnityEngine;

namespace Cute
{
    public class NativeCallbackReceiver : MonoBehaviour, IManager
    {
        public delegate void CallbackFunc();
        public CallbackFunc _callbackOnScreenCapture;

        // Use this for initialization
        void Start()
        {
        }

        void OnApplicationQuit()
        {
        }

        void OnApplicationPause(bool pauseStatus)
        {
        }

        void OnApplicationFocus(bool focusStatus)
        {
        }

        public void AddCallbackScreenCapture(CallbackFunc cf)
        {
            // Adding the same delegate twice makes it run twice per capture, in the order added.
            this._callbackOnScreenCapture += cf;
        }

        public void ClearCallbackScreenCapture()
        {
            this._callbackOnScreenCapture = null;
        }

        // Manager型
        public void OnScreenCapture()
        {
            // The check covers the cases where nothing is registered or the list was cleared.
            if (this._callbackOnScreenCapture != null)
            {
                this._callbackOnScreenCapture();
            }
        }

        public void OnCatchLawBattery()
        {
        }
    }
}
