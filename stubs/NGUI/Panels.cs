// Stand-in for the NGUI kit: panels and the scrolling pieces (UIPanel, UIScrollView, UIGrid, UITable,
// UICenterOnChild, SpringPanel), moving transforms and clip offsets as NGUI does, with nothing drawn.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	Vector2 m_ClipOffset;

	public OnClippingMoved onClipMove;
	/// <summary>The clipped area in the panel's space: centre x, y and size x, y.</summary>
	public Vector4 baseClipRegion = new Vector4(0f, 0f, Screen.width, Screen.height);

	public Vector2 clipOffset
	{
		get { return m_ClipOffset; }
		set
		{
			m_ClipOffset = value;
			if (onClipMove != null)
			{
				onClipMove(this);
			}
		}
	}

	/// <summary>The clipped area's corners in world space: bottom left, top left, top right, bottom right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = baseClipRegion.x + m_ClipOffset.x - baseClipRegion.z / 2f;
			float y0 = baseClipRegion.y + m_ClipOffset.y - baseClipRegion.w / 2f;
			float x1 = x0 + baseClipRegion.z;
			float y1 = y0 + baseClipRegion.w;
			Transform t = transform;
			return new[]
			{
				t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)),
				t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0))
			};
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical
	}

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
}

public class UITable : MonoBehaviour
{
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Lays children out along x; false lays them out downward along y.</summary>
	public bool horizontal = true;
	public bool keepWithinPanel;

	public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name, StringComparison.Ordinal); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	/// <summary>Places the active children one cell apart in their order.</summary>
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			child.localPosition = horizontal ? new Vector3(cellWidth * i, 0f, child.localPosition.z) : new Vector3(0f, -cellHeight * i, child.localPosition.z);
			i++;
		}
	}
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;

	/// <summary>Moves the panel to the target and shifts its clipping the other way, so the view follows.</summary>
	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		t.localPosition = target;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 delta = target - before;
			panel.clipOffset = new Vector2(panel.clipOffset.x - delta.x, panel.clipOffset.y - delta.y);
		}
		enabled = false;
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos)
	{
		SpringPanel spring = go.GetComponent<SpringPanel>();
		if (spring == null)
		{
			spring = go.AddComponent<SpringPanel>();
		}
		spring.target = pos;
		spring.enabled = true;
		return spring;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	void OnEnable() { Recenter(); }

	/// <summary>Centres on the active child nearest the middle of the panel.</summary>
	public void Recenter()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null)
		{
			return;
		}
		Vector3[] corners = panel.worldCorners;
		Vector3 middle = (corners[0] + corners[2]) * 0.5f;
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			float d = (child.position - middle).sqrMagnitude;
			if (child.gameObject.activeInHierarchy && d < best)
			{
				best = d;
				closest = child;
			}
		}
		if (closest != null)
		{
			CenterOn(closest);
		}
	}

	/// <summary>Springs the panel so the target sits in its middle, then tells onCenter.</summary>
	public void CenterOn(Transform target)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null && target != null)
		{
			Transform pt = panel.transform;
			Vector3[] corners = panel.worldCorners;
			Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint((corners[0] + corners[2]) * 0.5f);
			UIScrollView view = panel.GetComponent<UIScrollView>();
			if (view != null && view.movement == UIScrollView.Movement.Horizontal)
			{
				offset.y = 0f;
			}
			else if (view != null && view.movement == UIScrollView.Movement.Vertical)
			{
				offset.x = 0f;
			}
			offset.z = 0f;
			SpringPanel.Begin(panel.gameObject, pt.localPosition - offset);
		}
		if (onCenter != null && target != null)
		{
			onCenter(target.gameObject);
		}
	}
}
