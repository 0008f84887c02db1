/*
 * Base class for states run by Machine: Register stores the owner GameObject for the gameObject
 * and transform accessors, and OnEnter, OnUpdate and OnExit do nothing unless overridden.
 */
using UnityEngine;

/// <summary>
/// 状态机 a finite state machine
/// 状态基类
/// </summary>
public class BaseState
{
    private GameObject _gameObject;
    protected GameObject gameObject { get { return _gameObject; } }
    /// <summary>
    /// Throws a NullReferenceException until Register has run.
    /// </summary>
    protected Transform transform { get { return _gameObject.transform; } }
    public virtual void Register(GameObject go) { _gameObject = go; }
    public virtual void OnEnter() { }
    public virtual void OnUpdate() { }
    public virtual void OnExit() { }
}
