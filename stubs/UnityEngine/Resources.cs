// Stand-in for the game engine: the asset loaders and the asynchronous operations. No assets ship
// with the program, so a load finds only what the host has placed at its path (blank placeholders of
// the missing art), and else says in the log which asset was asked for.
using System;
using System.Collections.Generic;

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
        static readonly Dictionary<string, Object> placed = new Dictionary<string, Object>();

        public static Object Load(string path) => Missing(path);
        public static T Load<T>(string path) where T : Object => Missing(path) as T;
        public static Object Load(string path, Type systemTypeInstance) => Missing(path);

        /// <summary>
        /// The host places a blank placeholder of a missing asset at its path.
        /// </summary>
        public static void Place(string path, Object asset) => placed[path] = asset;

        static Object Missing(string path)
        {
            if (placed.TryGetValue(path, out Object asset)) return asset;
            Debug.LogWarning("Resources.Load: no asset at '" + path + "'");
            return null;
        }
        public static AsyncOperation UnloadUnusedAssets() => AsyncOperation.Completed(new AsyncOperation());
    }
}
