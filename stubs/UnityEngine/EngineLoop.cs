// Stand-in for the game engine: the frame loop that a host program or a test drives. It calls the
// scripts' life methods (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, at any
// access level, as the engine does), runs coroutines and Invoke calls, ends destroyed objects and
// finishes scene loads; the host tells it when the application gains or loses the focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class Invocation
        {
            public MonoBehaviour owner;
            public string methodName;
            public float time;
            public float repeatRate;
        }

        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
        static readonly List<(Func<bool> done, AsyncOperation operation)> operations = new List<(Func<bool>, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTimeBehind;

        // ---- driving the loop ----

        // Set once Application.Quit has gone through: the host program stops driving the loop.
        public static bool QuitRequested { get; private set; }

        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed) Call(b, "OnApplicationQuit");
        }

        // The application gained or lost the focus, as the host program says: the running scripts
        // are told (OnApplicationFocus).
        public static void SetFocus(bool focus)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.awoken && b.isActiveAndEnabled) CallByName(b, "OnApplicationFocus", focus);
        }

        // One frame: scene loads and other finished operations, Start, FixedUpdate (once for each
        // fixed time step that has passed), Update, coroutines and Invoke calls, LateUpdate,
        // end-of-frame coroutines, then the objects destroyed during the frame.
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManager.FinishPendingLoads();
            FinishOperations();
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            for (fixedTimeBehind += Time.deltaTime; fixedTimeBehind >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f; fixedTimeBehind -= Time.fixedDeltaTime)
                CallOnRunning("FixedUpdate");
            CallOnRunning("Update");
            RunCoroutines(false);
            RunInvocations();
            CallOnRunning("LateUpdate");
            RunCoroutines(true);
            // Destroyed objects are removed only here, after the end-of-frame coroutines, so those
            // coroutines still see them, while Unity removes them after the Update loop and before
            // rendering and the end-of-frame coroutines.
            RunDestroys();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                Step();
            }
            return done();
        }

        // Destroys every object and forgets scenes, time and the preferences kept in memory.
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed && go.transform.parentField == null) go.DestroyNow();
            gameObjects.Clear();
            behaviours.Clear();
            foreach (Coroutine c in coroutines.ToArray()) c.Stop();
            coroutines.Clear();
            invocations.Clear();
            destroys.Clear();
            operations.Clear();
            QuitRequested = false;
            fixedTimeBehind = 0f;
            SceneManager.Reset();
            Time.Reset();
            PlayerPrefs.Clear();
        }

        static void CallOnRunning(string methodName)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.started && b.isActiveAndEnabled) Call(b, methodName);
        }

        static void FinishOperations()
        {
            foreach ((Func<bool> done, AsyncOperation operation) in operations.ToArray())
            {
                if (!done()) continue;
                operations.Remove((done, operation));
                operation.Complete();
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.finished && c.IsReady(endOfFrame)) c.Resume();
        }

        static void RunInvocations()
        {
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (!invocations.Contains(invocation) || Time.time < invocation.time) continue;
                if (!Object.IsAlive(invocation.owner))
                {
                    invocations.Remove(invocation);
                    continue;
                }
                if (invocation.repeatRate > 0f) invocation.time += invocation.repeatRate;
                else invocations.Remove(invocation);
                // Here a missing method is skipped without any message, and a method with one
                // reference-type parameter is called with null, while Unity's Invoke calls only
                // parameterless methods and logs an error when it can't call one.
                CallByName(invocation.owner, invocation.methodName, null);
            }
        }

        static void RunDestroys()
        {
            foreach ((Object target, float time) in destroys.ToArray())
            {
                if (time > Time.time) continue;
                destroys.Remove((target, time));
                target.DestroyNow();
            }
        }

        // ---- objects and their life ----

        internal static void Register(GameObject go) => gameObjects.Add(go);

        internal static void Unregister(GameObject go) => gameObjects.RemoveAll(g => ReferenceEquals(g, go));

        internal static void Register(MonoBehaviour behaviour) => behaviours.Add(behaviour);

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
                if (!go.destroyed) yield return go;
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        static List<GameObject> Roots(GameObject of)
        {
            var roots = new List<GameObject>();
            foreach (GameObject go in LiveGameObjects())
                if (go.transform.parentField == null && go.sceneHandle == of.sceneHandle) roots.Add(go);
            return roots;
        }

        internal static int RootIndex(GameObject go) => Roots(go).FindIndex(g => ReferenceEquals(g, go));

        internal static void SetAsLastRoot(GameObject go)
        {
            gameObjects.RemoveAll(g => ReferenceEquals(g, go));
            gameObjects.Add(go);
        }

        // A behaviour added to an active object: Awake, then OnEnable when it is enabled.
        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        // The object has become active in the hierarchy, with its active children.
        internal static void Activate(GameObject root)
        {
            foreach (GameObject go in ActiveBelow(root))
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && !b.destroyed && go.activeInHierarchy) Wake(b);
                    else if (c is ParticleSystem particles && particles.main.playOnAwake) particles.Play(false);
                }
        }

        // The object has become inactive in the hierarchy, with its children.
        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in ActiveBelow(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour b)) continue;
                    StopCoroutines(co => co.owner == b);
                    if (!b.enableCalled) continue;
                    b.enableCalled = false;
                    Call(b, "OnDisable");
                }
            }
        }

        static IEnumerable<GameObject> ActiveBelow(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                if (!child.gameObject.activeSelfField) continue;
                foreach (GameObject go in ActiveBelow(child.gameObject)) yield return go;
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (b.gameObject == null || !b.awoken) return;
            if (b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabled && b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
        }

        // The behaviour is being destroyed: OnDisable, OnDestroy, and its coroutines and invokes end.
        internal static void Ended(MonoBehaviour b)
        {
            if (b.destroyed) return;
            if (b.enableCalled)
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
            StopCoroutines(c => c.owner == b);
            CancelInvokes(b, null);
            if (b.awoken) Call(b, "OnDestroy");
            behaviours.RemoveAll(x => ReferenceEquals(x, b));
        }

        // The operation completes at the start of the first frame that finds the work done.
        internal static void WhenDone(Func<bool> done, AsyncOperation operation) => operations.Add((done, operation));

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.time + Math.Max(0f, delay)));
        }

        // ---- calling the scripts ----

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        static object Invoke(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                return method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // Calls a parameterless life method of the script if it declares one.
        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo method = FindMethod(b.GetType(), name);
            return method == null ? null : Invoke(method, b, null);
        }

        // Calls a method by name with no argument or the one given (Invoke, StartCoroutine(string), SendMessage).
        internal static object CallByName(Component target, string name, object value)
        {
            if (TryCallByName(target, name, value, out object result)) return result;
            return null;
        }

        static bool TryCallByName(Component target, string name, object value, out object result)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name != name) continue;
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 0)
                    {
                        result = Invoke(method, target, null);
                        return true;
                    }
                    if (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
                    {
                        result = Invoke(method, target, new[] { value });
                        return true;
                    }
                }
            }
            result = null;
            return false;
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed) received |= TryCallByName(b, name, value, out _);
            return received;
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(owner, routine, methodName);
            coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        internal static void Forget(Coroutine coroutine) => coroutines.RemoveAll(c => ReferenceEquals(c, coroutine));

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (which(c)) c.Stop();
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invocations.Add(new Invocation { owner = owner, methodName = methodName, time = Time.time + time, repeatRate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string methodName)
            => invocations.RemoveAll(i => ReferenceEquals(i.owner, owner) && (methodName == null || i.methodName == methodName));
    }
}
