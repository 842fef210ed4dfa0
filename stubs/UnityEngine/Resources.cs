// Stand-in for the game engine: the asset loaders and the asynchronous operations. No assets ship
// with the program, so every load finds nothing, and says in the log which asset was asked for.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress { get; private set; }

        internal void Complete()
        {
            isDone = true;
            progress = 1f;
        }

        internal static T Completed<T>(T operation) where T : AsyncOperation
        {
            operation.Complete();
            return operation;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Missing(path);
        public static T Load<T>(string path) where T : Object => (T)Missing(path);
        public static Object Load(string path, Type systemTypeInstance) => Missing(path);

        static Object Missing(string path)
        {
            Debug.LogWarning("Resources.Load: no asset at '" + path + "'");
            return null;
        }
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Completed(new AsyncOperation());
    }
}
