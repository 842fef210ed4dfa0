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
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle => m_Handle;
        public string name => SceneManager.Info(m_Handle)?.name;
        public string path => SceneManager.Info(m_Handle)?.path;
        public int buildIndex => SceneManager.Info(m_Handle)?.buildIndex ?? -1;
        public bool isLoaded => SceneManager.Info(m_Handle)?.loaded ?? false;
        public int rootCount => GetRootGameObjects().Length;

        public bool IsValid() => SceneManager.Info(m_Handle) != null;

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            GetRootGameObjects(roots);
            return roots.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
                if (go.transform.parentField == null && go.sceneHandle == m_Handle) rootGameObjects.Add(go);
        }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal class SceneInfo
        {
            public string name;
            public string path;
            public int buildIndex;
            public bool loaded;
        }

        class PendingLoad
        {
            public string name;
            public int buildIndex;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static readonly Dictionary<int, SceneInfo> scenes = new Dictionary<int, SceneInfo>();
        static readonly List<int> loaded = new List<int>();
        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        static int lastHandle;
        static int activeHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() => Reset();

        internal static Scene dontDestroyOnLoadScene { get; private set; }

        internal static SceneInfo Info(int handle) => scenes.TryGetValue(handle, out SceneInfo info) ? info : null;

        static Scene Create(string name, int buildIndex)
        {
            int handle = ++lastHandle;
            scenes[handle] = new SceneInfo { name = name, path = "Assets/" + name + ".unity", buildIndex = buildIndex, loaded = true };
            return new Scene(handle);
        }

        // The first scene, where the program starts, and the one that holds the kept objects.
        internal static void Reset()
        {
            scenes.Clear();
            loaded.Clear();
            pending.Clear();
            Scene first = Create("Main", 0);
            loaded.Add(first.handle);
            activeHandle = first.handle;
            dontDestroyOnLoadScene = Create("DontDestroyOnLoad", -1);
        }

        public static int sceneCount => loaded.Count;

        public static Scene GetActiveScene() => new Scene(activeHandle);

        public static bool SetActiveScene(Scene scene)
        {
            if (!loaded.Contains(scene.handle)) return false;
            Scene previous = GetActiveScene();
            activeHandle = scene.handle;
            if (previous != scene) activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);

        public static Scene GetSceneByName(string name)
        {
            foreach (int handle in loaded)
                if (scenes[handle].name == name) return new Scene(handle);
            return default;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => Queue(sceneName, -1, mode);

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex.ToString(), sceneBuildIndex, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Queue(sceneName, -1, mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Queue(sceneBuildIndex.ToString(), sceneBuildIndex, mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!loaded.Contains(scene.handle) || loaded.Count == 1) return null;
            Unload(scene.handle);
            if (activeHandle == scene.handle) SetActiveScene(new Scene(loaded[0]));
            return AsyncOperation.Completed(new AsyncOperation());
        }

        static AsyncOperation Queue(string name, int buildIndex, LoadSceneMode mode)
        {
            var load = new PendingLoad { name = name, buildIndex = buildIndex, mode = mode, operation = new AsyncOperation() };
            pending.Add(load);
            return load.operation;
        }

        // Called by EngineLoop at the start of each frame: finishes the loads in the order they
        // were asked for; one that waits for allowSceneActivation holds back those behind it.
        internal static void FinishPendingLoads()
        {
            while (pending.Count > 0)
            {
                PendingLoad load = pending[0];
                if (!load.operation.allowSceneActivation)
                {
                    load.operation.progress = 0.9f;
                    return;
                }
                pending.RemoveAt(0);
                Load(load);
            }
        }

        static void Load(PendingLoad load)
        {
            Scene previous = GetActiveScene();
            if (load.mode == LoadSceneMode.Single)
                foreach (int handle in loaded.ToArray()) Unload(handle);
            Scene scene = Create(load.name, load.buildIndex);
            loaded.Add(scene.handle);
            if (load.mode == LoadSceneMode.Single)
            {
                activeHandle = scene.handle;
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(previous, scene);
            }
            load.operation.Complete();
            sceneLoaded?.Invoke(scene, load.mode);
        }

        static void Unload(int handle)
        {
            foreach (GameObject root in new Scene(handle).GetRootGameObjects()) root.DestroyNow();
            loaded.Remove(handle);
            scenes[handle].loaded = false;
            sceneUnloaded?.Invoke(new Scene(handle));
        }
    }
}
