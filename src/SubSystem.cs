using UnityEngine;

/// <summary>
/// A manager with one instance per type, registered when its component wakes. OnInitialized runs
/// then, OnDelayedInit on the first frame after all the managers woke, OnShutdown when it goes away.
/// </summary>
public abstract class SubSystem<T> : EnhancedMonoBehavior where T : SubSystem<T>
{
	public static T Instance { get; private set; }

	private bool m_Shutdown;

	protected SubSystem()
	{
	}

	protected virtual T GetInstance()
	{
		return (T)this;
	}

	protected virtual void OnInitialized()
	{
	}

	protected virtual void OnDelayedInit()
	{
	}

	protected virtual void OnShutdown()
	{
	}

	void Awake()
	{
		Instance = GetInstance();
		OnInitialized();
	}

	void Start()
	{
		OnDelayedInit();
	}

	void OnApplicationQuit()
	{
		Shutdown();
	}

	void OnDestroy()
	{
		Shutdown();
	}

	private void Shutdown()
	{
		if (!m_Shutdown)
		{
			m_Shutdown = true;
			OnShutdown();
		}
	}
}
