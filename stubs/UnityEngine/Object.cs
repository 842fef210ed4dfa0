// Stand-in for the game engine: the base of every engine object, with the engine's rule that a
// destroyed object compares equal to null, Instantiate (copies an object tree and its components),
// Destroy and the object searches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;

        int instanceId = ++lastInstanceId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public int GetInstanceID() => instanceId;

        public override int GetHashCode() => instanceId;

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && !IsAlive(this);
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = !IsAlive(x), yNull = !IsAlive(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => IsAlive(o);

        // A copy of this object's fields under a new identity.
        internal Object CopyMemberwise()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            copy.destroyed = false;
            return copy;
        }

        // Clears or copies what a copy made by Instantiate must not share with its original.
        internal virtual void ResetAfterCopy() { }

        // What the object does when it is destroyed; objects that hold others end them too.
        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored, and any live object is destroyed at once; Unity
        /// refuses to destroy an asset unless the argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsAlive(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneHandle = SceneManager.dontDestroyOnLoadScene.handle;
        }

        public static Object Instantiate(Object original) => Copy(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Copy(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => Copy(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Copy(original, null, true, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => Copy(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Copy(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Copy(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Copy(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Copy(original, parent, true, position, rotation);

        static Object Copy(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null)
            {
                Object copy = original.CopyMemberwise();
                copy.ResetAfterCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject rootCopy = CopyTree(root, copies);
            foreach (Object copy in copies.Values)
                if (copy is Component component && !(copy is Transform)) RemapFields(component, copies);
            rootCopy.name = root.name + "(Clone)";
            rootCopy.sceneHandle = SceneManager.GetActiveScene().handle;

            Transform t = rootCopy.transform;
            if (parent != null)
            {
                t.AttachTo(parent);
                if (worldPositionStays && position == null)
                {
                    t.position = root.transform.position;
                    t.rotation = root.transform.rotation;
                }
            }
            if (position != null)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            if (rootCopy.activeInHierarchy) EngineLoop.Activate(rootCopy);
            return original is Component ? copies[original] : rootCopy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)source.CopyMemberwise();
            copies[source] = copy;
            copy.components = new List<Component>();
            foreach (Component component in source.components)
            {
                // MemberwiseClone copies every field, including private fields that are not
                // serialized. Unity's Instantiate copies only serialized fields and leaves the
                // others at their initial values.
                var componentCopy = (Component)component.CopyMemberwise();
                componentCopy.gameObjectField = copy;
                componentCopy.ResetAfterCopy();
                copy.components.Add(componentCopy);
                copies[component] = componentCopy;
                if (componentCopy is MonoBehaviour behaviour) EngineLoop.Register(behaviour);
            }
            EngineLoop.Register(copy);
            Transform transformCopy = copy.transform;
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, copies);
                childCopy.transform.parentField = transformCopy;
                transformCopy.children.Add(childCopy.transform);
            }
            return copy;
        }

        // The engine's copy: each field of the copied component keeps its value, but references to
        // objects inside the copied tree point at their copies; arrays and lists are copied too.
        static void RemapFields(Component component, Dictionary<Object, Object> copies)
        {
            // Only arrays and List<> values get their own copies. Any other reference field, such
            // as an instance of a plain serializable class, stays shared with the original,
            // whereas Unity gives the copy its own instance.
            for (Type type = component.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(component);
                    object remapped = Remap(value, copies);
                    if (!ReferenceEquals(value, remapped)) field.SetValue(component, remapped);
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> copies)
        {
            switch (value)
            {
                case Object o:
                    return copies.TryGetValue(o, out Object copy) ? copy : o;
                case Array array when array.Rank == 1:
                    var arrayCopy = (Array)array.Clone();
                    for (int i = 0; i < arrayCopy.Length; i++)
                        if (arrayCopy.GetValue(i) is Object element) arrayCopy.SetValue(Remap(element, copies), i);
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) listCopy.Add(item is Object ? Remap(item, copies) : item);
                    return listCopy;
                default:
                    return value;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in EngineLoop.FindObjects(type, false)) return found;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Object o in EngineLoop.FindObjects(typeof(T), false)) found.Add((T)o);
            return found.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>(EngineLoop.FindObjects(type, false));
            return found.ToArray();
        }
    }
}
