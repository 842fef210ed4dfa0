// Stand-in for the game engine: components, behaviours and the script base class MonoBehaviour
// (its life methods are called by EngineLoop; coroutines and Invoke are run by it too).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject => gameObjectField;

        public Transform transform => gameObjectField?.transform;

        public override string name
        {
            get { return gameObjectField != null ? gameObjectField.name : base.name; }
            set
            {
                if (gameObjectField != null) gameObjectField.name = value;
                else base.name = value;
            }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is MonoBehaviour behaviour) EngineLoop.Ended(behaviour);
            destroyed = true;
            gameObjectField?.components.RemoveAll(c => ReferenceEquals(c, this));
        }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour behaviour) EngineLoop.EnabledChanged(behaviour);
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObjectField != null && !destroyed && gameObjectField.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        internal override void ResetAfterCopy()
        {
            awoken = false;
            started = false;
            enableCalled = false;
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return EngineLoop.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object result = EngineLoop.CallByName(this, methodName, value);
            if (result is IEnumerator routine) return EngineLoop.StartCoroutine(this, routine, methodName);
            Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
            return null;
        }

        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutines(c => c == routine);

        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutines(c => c.owner == this && c.routine == routine);

        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutines(c => c.owner == this && c.methodName == methodName);

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(c => c.owner == this);

        /// <summary>
        /// A method that is not found is skipped with nothing logged; Unity logs an error that the
        /// method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => EngineLoop.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => EngineLoop.CancelInvokes(this, methodName);
    }
}
