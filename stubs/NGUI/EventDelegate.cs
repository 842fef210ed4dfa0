// Stand-in for NGUI's EventDelegate: a callback kept in a widget's event list (onClick, onChange,
// onFinished ...), either a delegate or a method of a behaviour named by its name with the
// parameter values set on it. Execute runs every valid one of a list in order.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    /// <summary>
    /// One argument of a method named by its name; its value is handed to the method.
    /// </summary>
    public class Parameter
    {
        public object value;
    }

    private MonoBehaviour mTarget;
    private Callback mCallback;
    private MethodInfo mMethod;
    private Parameter[] mParameters;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        if (target != null && !string.IsNullOrEmpty(methodName))
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type type = target.GetType(); type != null && mMethod == null; type = type.BaseType)
            {
                mMethod = type.GetMethod(methodName, flags | BindingFlags.DeclaredOnly);
            }
        }
        ParameterInfo[] infos = mMethod != null ? mMethod.GetParameters() : new ParameterInfo[0];
        mParameters = new Parameter[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            mParameters[i] = new Parameter();
        }
    }

    public Parameter[] parameters { get { return mParameters ?? (mParameters = new Parameter[0]); } }

    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null || mMethod == null) return false;
        object[] args = new object[mParameters.Length];
        for (int i = 0; i < args.Length; i++)
        {
            args[i] = mParameters[i].value;
        }
        try
        {
            mMethod.Invoke(mTarget, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException ?? e);
        }
        return true;
    }

    /// <summary>
    /// Runs the list in order; one taken out of the list while it runs is skipped.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null || !list.Contains(del)) continue;
            del.Execute();
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    /// <summary>
    /// Adds a delegate for the callback unless the list holds one for it already.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        foreach (EventDelegate existing in list)
        {
            if (existing != null && existing.mCallback != null && existing.mCallback.Equals(callback)) return existing;
        }
        var del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null || list.Contains(ev)) return;
        list.Add(ev);
    }
}
