// Stand-in for the Unity 4 engine: the immediate-mode GUI calls of the debug and test screens. The
// stand-in sends no OnGUI, so these only keep what they are given.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;

		public static void Label(Rect position, string text) { }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}
}
