using UnityEngine;

/// <summary>
/// A state with one instance per type, registered when its component wakes.
/// </summary>
public abstract class State<T> : StateBase where T : State<T>
{
	public static T Instance { get; private set; }

	protected State()
	{
	}

	protected virtual void Awake()
	{
		Instance = (T)this;
	}
}
