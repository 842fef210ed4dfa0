using UnityEngine;
using System;

/// <summary>
/// Base for states driven by SceneState. Enter gets the previous state name, and Exit gets the next
/// one or an empty string.
/// </summary>
public abstract class StateBase : MonoBehaviour
{
    protected System.Action SubState_;

    public abstract void Enter(String before);
    public abstract void Exec();
    public abstract void Exit(String next);

    // Use this for initialization
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
