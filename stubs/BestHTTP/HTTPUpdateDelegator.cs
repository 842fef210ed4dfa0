// Stand-in for BestHTTP's HTTPUpdateDelegator: the component that hands what the network threads
// received over to the main thread, one frame at a time, and closes the connections when the
// application quits, unless OnBeforeApplicationQuit answers false.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator mInstance;
        private static readonly ConcurrentQueue<Action> mPending = new ConcurrentQueue<Action>();
        private static readonly List<SocketIO.SocketManager> mManagers = new List<SocketIO.SocketManager>();

        /// <summary>
        /// Asked when the application quits: false keeps the connections open.
        /// </summary>
        public static Func<bool> OnBeforeApplicationQuit;

        /// <summary>
        /// Makes sure the component runs, on an object kept across scene loads.
        /// </summary>
        internal static void CheckInstance()
        {
            if (mInstance != null) return;
            var go = new GameObject("HTTP Update Delegator");
            DontDestroyOnLoad(go);
            mInstance = go.AddComponent<HTTPUpdateDelegator>();
        }

        /// <summary>
        /// Runs the action on the main thread in the next frame.
        /// </summary>
        internal static void Post(Action action)
        {
            mPending.Enqueue(action);
        }

        internal static void Register(SocketIO.SocketManager manager)
        {
            lock (mManagers)
            {
                if (!mManagers.Contains(manager)) mManagers.Add(manager);
            }
        }

        internal static void Unregister(SocketIO.SocketManager manager)
        {
            lock (mManagers)
            {
                mManagers.Remove(manager);
            }
        }

        void Update()
        {
            int count = mPending.Count;
            Action action;
            while (count-- > 0 && mPending.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        void OnApplicationQuit()
        {
            if (OnBeforeApplicationQuit != null && !OnBeforeApplicationQuit()) return;
            SocketIO.SocketManager[] managers;
            lock (mManagers)
            {
                managers = mManagers.ToArray();
            }
            foreach (SocketIO.SocketManager manager in managers) manager.Close();
        }

        void OnDestroy()
        {
            if (mInstance == this) mInstance = null;
        }
    }
}
