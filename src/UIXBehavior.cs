using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the views of the UI scene. Init runs when the view wakes; DelayedInit once the GameState
/// scene's states exist (the UI scene loads a frame before it), which is where views subscribe to
/// their states. From then on, ActiveUpdate runs each frame while the view is shown and
/// InactiveUpdate while it is hidden, after the states' own Update of the frame. Show and Hide, at
/// once or after a delay, call DoShow and DoHide, which set the view's child objects active or
/// inactive; a later Show or Hide replaces a pending one.
/// </summary>
public class UIXBehavior : MonoBehaviour
{
	private readonly List<GameObject> m_HiddenChildren = new List<GameObject>();
	private bool m_IsVisible = true;
	private bool m_DelayedInitDone;
	private Coroutine m_Pending;

	public bool IsVisible
	{
		get { return m_IsVisible; }
	}

	#region Hooks

	protected virtual void Init()
	{
	}

	protected virtual void DelayedInit()
	{
	}

	protected virtual void ActiveUpdate()
	{
	}

	protected virtual void InactiveUpdate()
	{
	}

	protected virtual void DoShow()
	{
		SetVisible(true);
	}

	protected virtual void DoHide(bool instant)
	{
		SetVisible(false);
	}

	#endregion

	#region Show and Hide

	public void Show()
	{
		Show(0f);
	}

	public void Show(float delay)
	{
		Schedule(delay, true, false);
	}

	public void Hide()
	{
		Hide(0f, false);
	}

	public void Hide(float delay)
	{
		Hide(delay, false);
	}

	public void Hide(float delay, bool instant)
	{
		Schedule(delay, false, instant);
	}

	private void Schedule(float delay, bool show, bool instant)
	{
		if (m_Pending != null)
		{
			StopCoroutine(m_Pending);
			m_Pending = null;
		}
		if (delay > 0f)
		{
			m_Pending = StartCoroutine(After(delay, show, instant));
		}
		else
		{
			Apply(show, instant);
		}
	}

	private IEnumerator After(float delay, bool show, bool instant)
	{
		yield return new WaitForSeconds(delay);
		m_Pending = null;
		Apply(show, instant);
	}

	private void Apply(bool show, bool instant)
	{
		if (show && !m_IsVisible)
		{
			DoShow();
		}
		else if (!show && m_IsVisible)
		{
			DoHide(instant);
		}
	}

	/// <summary>Shows or hides the view's child objects at once, with no DoShow or DoHide.</summary>
	protected void SetVisible(bool visible)
	{
		if (visible == m_IsVisible)
		{
			return;
		}
		m_IsVisible = visible;
		ShowChildren(transform, m_HiddenChildren, visible);
	}

	/// <summary>
	/// Hides a parent's active children, keeping them in hiddenChildren, or shows again those it hid.
	/// </summary>
	internal static void ShowChildren(Transform parent, List<GameObject> hiddenChildren, bool show)
	{
		if (show)
		{
			foreach (GameObject child in hiddenChildren)
			{
				if (child != null)
				{
					child.SetActive(true);
				}
			}
			hiddenChildren.Clear();
			return;
		}
		foreach (Transform child in parent)
		{
			if (child.gameObject.activeSelf)
			{
				hiddenChildren.Add(child.gameObject);
				child.gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#region Unity Lifecycle

	void Awake()
	{
		Init();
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
		if (m_IsVisible)
		{
			ActiveUpdate();
		}
		else
		{
			InactiveUpdate();
		}
	}

	#endregion
}
