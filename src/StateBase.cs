using UnityEngine;
using System;

/// <summary>
/// A state of a StateMachine. The machine calls Init once before its first transition, then
/// EnterState and ExitState on each transition; the state's Update runs only while it is current,
/// because the machine enables the component only then.
/// </summary>
public abstract class StateBase : MonoBehaviour
{
	public delegate void StateEvent(StateBase state, StateBase otherState);

	public event StateEvent OnEnterState;
	public event StateEvent OnExitState;

	public StateMachine StateMachine { get; private set; }

	public bool isInited { get; private set; }

	public bool IsActive
	{
		get { return StateMachine != null && StateMachine.GetCurrentState() == this; }
	}

	/// <summary>True once the state is current and done entering; a state whose entry runs on (Results) says when.</summary>
	public virtual bool TransitionComplete
	{
		get { return IsActive; }
	}

	#region StateBase

	public virtual void Init(StateMachine sm)
	{
		StateMachine = sm;
		isInited = true;
	}

	public virtual void EnterState(StateBase priorState)
	{
		if (IsActive && OnEnterState != null)
		{
			OnEnterState(this, priorState);
		}
	}

	public virtual void ExitState(StateBase nextState)
	{
		if (OnExitState != null)
		{
			OnExitState(this, nextState);
		}
	}

	protected virtual void Update()
	{
	}

	#endregion

	/// <summary>True when the other state is this one, or runs in a machine nested below this one.</summary>
	public bool InChain(StateBase other)
	{
		for (StateBase state = other; state != null; state = state.StateMachine != null ? state.StateMachine.ParentState : null)
		{
			if (state == this)
			{
				return true;
			}
		}
		return false;
	}

	public string GetStateName()
	{
		return GetType().Name;
	}
}
