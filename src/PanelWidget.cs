using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the *Widget panels. __OnStart runs at Start; DelayedInit once the GameState scene's states
/// exist; ActiveUpdate each frame after that while the panel is showing. A panel starts hidden; Show
/// and Hide set its child objects active or inactive.
/// </summary>
public class PanelWidget : MonoBehaviour
{
	private readonly List<GameObject> m_HiddenChildren = new List<GameObject>();
	private bool m_Showing = true;
	private bool m_DelayedInitDone;

	public bool Showing
	{
		get { return m_Showing; }
	}

	protected virtual void __OnStart()
	{
	}

	protected virtual void DelayedInit()
	{
	}

	protected virtual void ActiveUpdate()
	{
	}

	public virtual void Show()
	{
		SetShowing(true);
	}

	public virtual void Hide(bool instant = false)
	{
		SetShowing(false);
	}

	private void SetShowing(bool showing)
	{
		if (showing == m_Showing)
		{
			return;
		}
		m_Showing = showing;
		UIXBehavior.ShowChildren(transform, m_HiddenChildren, showing);
	}

	#region Unity Lifecycle

	void Awake()
	{
		SetShowing(false);
	}

	void Start()
	{
		__OnStart();
	}

	void LateUpdate()
	{
		if (!m_DelayedInitDone)
		{
			if (FindObjectOfType(typeof(GameState)) == null)
			{
				return;
			}
			m_DelayedInitDone = true;
			DelayedInit();
		}
		if (m_Showing)
		{
			ActiveUpdate();
		}
	}

	#endregion
}
