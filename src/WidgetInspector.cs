using UnityEngine;

/// <summary>
/// Draws a widget model as a line of the immediate-mode GUI (the debug lists call it from OnGUI code).
/// </summary>
public static class WidgetInspector
{
	public static void DrawInspector(this Label2 label)
	{
		GUILayout.Label(label.text);
	}

	public static void DrawInspector(this Btn btn)
	{
		GUILayout.Label(btn.Label != null ? btn.Label.text : string.Empty);
	}
}
