// Stand-in for the game engine: scenes. No scene data ships (scenes are not written), so loading a
// scene makes a new empty scene: a single load ends every object that is not kept with
// DontDestroyOnLoad. Loads finish at the start of the next frame, as the engine's do.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name => SceneManager.NameOf(handle);

        internal List<GameObject> RootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.transform.parentField == null && go.sceneHandle == handle) roots.Add(go);
            return roots;
        }

        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object other) => other is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly List<int> loaded = new List<int>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int lastHandle;
        static int activeHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() => Reset();

        internal static Scene dontDestroyOnLoadScene { get; private set; }

        internal static string NameOf(int handle) => names.TryGetValue(handle, out string name) ? name : null;

        static Scene Create(string name)
        {
            int handle = ++lastHandle;
            names[handle] = name;
            return new Scene(handle);
        }

        // The first scene, where the program starts, and the one that holds the kept objects.
        internal static void Reset()
        {
            names.Clear();
            loaded.Clear();
            pending.Clear();
            Scene first = Create("Main");
            loaded.Add(first.handle);
            activeHandle = first.handle;
            dontDestroyOnLoadScene = Create("DontDestroyOnLoad");
        }

        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        /// <summary>
        /// Any name makes a new empty scene with that name, even one that no build lists; Unity
        /// instead logs an error and returns null for a scene missing from the build settings.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            pending.Add((sceneName, mode, operation));
            return operation;
        }

        // Called by EngineLoop at the start of each frame: finishes the loads in the order they
        // were asked for.
        internal static void FinishPendingLoads()
        {
            var loads = pending.ToArray();
            pending.Clear();
            foreach ((string name, LoadSceneMode mode, AsyncOperation operation) in loads)
                Load(name, mode, operation);
        }

        static void Load(string name, LoadSceneMode mode, AsyncOperation operation)
        {
            Scene previous = GetActiveScene();
            if (mode == LoadSceneMode.Single)
                foreach (int handle in loaded.ToArray()) Unload(handle);
            Scene scene = Create(name);
            loaded.Add(scene.handle);
            if (mode == LoadSceneMode.Single)
            {
                activeHandle = scene.handle;
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(previous, scene);
            }
            operation.Complete();
            sceneLoaded?.Invoke(scene, mode);
        }

        static void Unload(int handle)
        {
            foreach (GameObject root in new Scene(handle).RootGameObjects()) root.DestroyNow();
            loaded.Remove(handle);
            sceneUnloaded?.Invoke(new Scene(handle));
        }
    }
}
