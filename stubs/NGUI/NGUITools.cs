// Stand-in for the NGUI kit: NGUITools and the scale tween.
using UnityEngine;

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}
}

/// <summary>Scales its object from one size to the other over the duration once enabled, then stops.</summary>
public class TweenScale : MonoBehaviour
{
	float m_Factor;

	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public float duration = 1f;

	void OnEnable() { m_Factor = 0f; }

	void Update()
	{
		m_Factor = duration > 0f ? Mathf.Clamp01(m_Factor + Time.deltaTime / duration) : 1f;
		transform.localScale = Vector3.Lerp(from, to, m_Factor);
		if (m_Factor >= 1f)
		{
			enabled = false;
		}
	}
}
