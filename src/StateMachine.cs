using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Owns the states on its child objects (a nested machine owns its own) and moves between them.
/// A transition is synchronous: the current state exits, then the next one enters, and a transition
/// started while a state enters is allowed. The initial state is the one marked
/// [DefaultSubstate], else the first child state.
/// </summary>
public class StateMachine : MonoBehaviour
{
	private readonly List<StateBase> m_States = new List<StateBase>();
	private StateBase m_Current;
	private bool m_Inited;

	/// <summary>The state whose object holds this machine, if it is nested.</summary>
	public StateBase ParentState
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				StateBase state = t.GetComponent<StateBase>();
				if (state != null)
				{
					return state;
				}
			}
			return null;
		}
	}

	void Start()
	{
		InitStates();
		if (m_Current == null && m_States.Count > 0)
		{
			StateBase initial = m_States.Find(s => Attribute.IsDefined(s.GetType(), typeof(DefaultSubstateAttribute)));
			GotoState(initial != null ? initial : m_States[0]);
		}
	}

	private void InitStates()
	{
		if (m_Inited)
		{
			return;
		}
		m_Inited = true;
		Collect(transform);
		foreach (StateBase state in m_States)
		{
			state.enabled = false;
		}
		foreach (StateBase state in m_States)
		{
			state.Init(this);
		}
	}

	private void Collect(Transform parent)
	{
		foreach (Transform child in parent)
		{
			if (child.GetComponent<StateMachine>() != null)
			{
				continue;
			}
			m_States.AddRange(child.GetComponents<StateBase>());
			Collect(child);
		}
	}

	public StateBase GotoState(StateBase next)
	{
		InitStates();
		StateBase prior = m_Current;
		if (prior != null)
		{
			prior.enabled = false;
			prior.ExitState(next);
		}
		m_Current = next;
		if (next != null)
		{
			next.enabled = true;
			next.EnterState(prior);
		}
		return prior;
	}

	public StateBase GotoState<TState>() where TState : State<TState>
	{
		return GotoState(State<TState>.Instance);
	}

	public StateBase GotoState(string stateName)
	{
		InitStates();
		StateBase next = m_States.Find(s => s.GetStateName() == stateName);
		if (next == null)
		{
			Debug.LogError(name + " has no state named " + stateName);
			return m_Current;
		}
		return GotoState(next);
	}

	public StateBase GetCurrentState()
	{
		return m_Current;
	}
}
