using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A state machine on a behaviour: GoToState leaves the current state and enters the next. Each frame
/// the current state's OnUpdate runs while isStart is set, then UpdateSystem runs.
/// </summary>
public class FSMSystem : MonoBehaviour
{
    public bool isStart;

    private readonly List<FSMState> listState = new List<FSMState>();

    public FSMState CurrentState { get; private set; }

    public void AddState(FSMState state)
    {
        if (!listState.Contains(state))
            listState.Add(state);
    }

    public void GoToState(FSMState state)
    {
        if (CurrentState != null)
            CurrentState.OnExit();
        CurrentState = state;
        state.OnEnter();
    }

    public void GoToState(FSMState state, object userData)
    {
        if (CurrentState != null)
            CurrentState.OnExit();
        CurrentState = state;
        state.OnEnter(userData);
    }

    public virtual void UpdateSystem()
    {
    }

    public virtual void FixedUpdateSystem()
    {
    }

    private void Update()
    {
        if (isStart && CurrentState != null)
            CurrentState.OnUpdate();
        UpdateSystem();
    }

    private void FixedUpdate()
    {
        FixedUpdateSystem();
    }
}
