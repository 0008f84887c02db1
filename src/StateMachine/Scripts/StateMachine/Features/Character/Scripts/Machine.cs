/*
 * Holds the named states of one GameObject and runs at most one at a time. Register binds a state
 * to the owner, ChangeState runs the old state's OnExit and then the new state's OnEnter, and
 * OnUpdate forwards to the current state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 状态机 a finite state machine
/// </summary>
public class Machine
{
    public  GameObject             gameObject { get; private set; }
    private BaseState              m_currentState;
    private Dictionary<string, BaseState> stateDict = new Dictionary<string, BaseState>();

    public Machine(GameObject go)
    {
        gameObject = go;
    }

    public void Register(string key, BaseState state)
    {
        // Dictionary.Add throws on a duplicate key.
        stateDict.Add(key, state);
        state.Register(gameObject);
    }

    public void OnUpdate()
    {
        if (m_currentState != null)
        {
            m_currentState.OnUpdate();
        }
    }

    public void ChangeState(string key)
    {
        if (m_currentState != null)
        {
            m_currentState.OnExit();
        }

        // An unknown key throws here, after the old state's OnExit has already run.
        m_currentState = stateDict[key];
        m_currentState.OnEnter();
    }
}
