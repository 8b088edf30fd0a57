// Stand-in for the NGUI kit: what a tap on the UI reaches. UICamera.Click is the stand-in's own entry
// point for the host: it does what a tap on a widget's collider does in NGUI (OnPress, then OnClick,
// sent to the object), so UIEventListener.onClick, UIButton.onClick and UIToggle respond as on a device.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback m_Callback;

	public EventDelegate(Callback call) { m_Callback = call; }

	public void Execute()
	{
		if (m_Callback != null)
		{
			m_Callback();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute();
		}
	}
}

public class UICamera : MonoBehaviour
{
	static GameObject s_Pressed;

	public static bool IsPressed(GameObject go) { return s_Pressed != null && s_Pressed == go; }

	/// <summary>
	/// Taps the object as a finger on its collider would: nothing happens when the object is inactive,
	/// its collider is disabled or its button is not enabled; otherwise it gets OnPress(true),
	/// OnPress(false) and OnClick.
	/// Returns whether the tap reached the object.
	/// </summary>
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
		{
			return false;
		}
		Collider col = go.collider;
		UIButton button = go.GetComponent<UIButton>();
		if ((col != null && !col.enabled) || (button != null && !button.isEnabled))
		{
			return false;
		}
		s_Pressed = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		s_Pressed = null;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	/// <summary>As in NGUI, a button with a collider is enabled through its collider.</summary>
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return enabled && (col == null || col.enabled);
		}
		set
		{
			Collider col = collider;
			if (col != null)
			{
				col.enabled = value;
			}
			else
			{
				enabled = value;
			}
		}
	}

	void OnClick()
	{
		if (isEnabled)
		{
			EventDelegate.Execute(onClick);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> s_List = new List<UIToggle>();

	bool m_Value;

	/// <summary>Toggles that share a non-zero group are radio buttons: one is on, a click cannot turn it off.</summary>
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	public bool value
	{
		get { return m_Value; }
		set
		{
			if (m_Value == value)
			{
				return;
			}
			m_Value = value;
			if (value && group != 0)
			{
				foreach (UIToggle other in s_List.ToArray())
				{
					if (other != this && other.group == group)
					{
						other.value = false;
					}
				}
			}
			EventDelegate.Execute(onChange);
		}
	}

	void OnEnable() { s_List.Add(this); }
	void OnDisable() { s_List.Remove(this); }

	void OnClick()
	{
		if (enabled && !(group != 0 && m_Value))
		{
			value = !value;
		}
	}
}

public class UISlider : MonoBehaviour
{
	float m_Value = 1f;

	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	/// <summary>A value from 0 to 1, snapped to the steps when there are more than one; a change runs onChange.</summary>
	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(m_Value * (numberOfSteps - 1)) / (numberOfSteps - 1) : m_Value; }
		set
		{
			float before = this.value;
			m_Value = Mathf.Clamp01(value);
			if (before != this.value)
			{
				EventDelegate.Execute(onChange);
			}
		}
	}
}

public class UIScrollBar : UISlider
{
}
