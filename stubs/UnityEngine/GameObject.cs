// Stand-in for the game engine: the scene object that holds a Transform and components, with its
// active state, tag, layer and the searches by name, path and component type.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1,
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal int sceneHandle;
        string tagField = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var t = new Transform();
            t.gameObjectField = this;
            this.components.Add(t);
            sceneHandle = SceneManager.GetActiveScene().handle;
            EngineLoop.Register(this);
            foreach (Type type in components)
                if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is kept and null becomes "Untagged", while Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag
        {
            get { return tagField; }
            set { tagField = value ?? "Untagged"; }
        }

        public Scene scene => new Scene(transform.root.gameObject.sceneHandle);

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentField)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (activeInHierarchy != wasActive)
            {
                if (wasActive) EngineLoop.Deactivate(this);
                else EngineLoop.Activate(this);
            }
        }

        // This object and everything below it, parents before their children.
        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject descendant in child.gameObject.Subtree())
                    yield return descendant;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transform;
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(require.required) == null) AddComponent(require.required);

            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObjectField = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Register(behaviour);
                if (activeInHierarchy) EngineLoop.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Component c in ComponentsInChildren(typeof(T), includeInactive)) return (T)(object)c;
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (Component c in ComponentsInChildren(typeof(T), includeInactive)) found.Add((T)(object)c);
            return found.ToArray();
        }

        // This object's components (whether it is active or not, as the engine searches it), then its
        // children's, depth first; inactive children only when asked.
        IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in components.ToArray())
                if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            foreach (Transform child in transform.children.ToArray())
            {
                if (!includeInactive && !child.gameObject.activeSelfField) continue;
                foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
            }
        }

        // The first component of the type on this object or above it, among active objects.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentField)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (c is T found && !c.destroyed) return found;
            }
            return default;
        }

        // The active object with this name, or this path of names ("Root/Child/Grandchild").
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool fromRoot = name[0] == '/';
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.name != path[path.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool matches = true;
                for (int i = path.Length - 2; i >= 0 && matches; i--)
                {
                    t = t.parentField;
                    matches = t != null && t.gameObject.name == path[i];
                }
                if (matches && (!fromRoot || t.parentField == null)) return go;
            }
            return null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = EngineLoop.SendMessage(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy)
            {
                activeSelfField = false;
                EngineLoop.Deactivate(this);
            }
            transform.Detach();
            foreach (GameObject go in Subtree())
            {
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour behaviour) EngineLoop.Ended(behaviour);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                EngineLoop.Unregister(go);
            }
        }
    }
}
