// Stand-in for the game engine: the asset loaders and the asynchronous operations. No assets ship
// with the program, so every load finds nothing.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else completedHandlers += value;
            }
            remove { completedHandlers -= value; }
        }

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
        }

        internal static T Completed<T>(T operation) where T : AsyncOperation
        {
            operation.Complete();
            return operation;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset => null;
    }

    public static class Resources
    {
        public static Object Load(string path) => null;
        public static T Load<T>(string path) where T : Object => null;
        public static Object Load(string path, Type systemTypeInstance) => null;
        public static Object[] LoadAll(string path) => new Object[0];
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static ResourceRequest LoadAsync(string path) => AsyncOperation.Completed(new ResourceRequest());
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => AsyncOperation.Completed(new ResourceRequest());
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Completed(new AsyncOperation());
    }
}
