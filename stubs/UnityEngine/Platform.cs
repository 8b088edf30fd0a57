// Stand-in for the Unity 4 engine: Screen, SystemInfo and Input of a device that nobody touches through
// the engine (the host's typed commands go through TouchScript), with the enums they use.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public static class SleepTimeout
	{
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get { return 160f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool showCursor { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceUniqueIdentifier { get; set; } = "stand-in-device-0001";
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string processorType { get { return "stand-in CPU"; } }
		public static string graphicsDeviceName { get { return "stand-in GPU"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsPixelFillrate { get { return 0; } }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Space = 32,
		Plus = 43,
		Minus = 45,
		C = 99,
		KeypadMinus = 269,
		KeypadPlus = 270
	}

	public static class Input
	{
		public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
		/// <summary>
		/// Always false in this stub, unlike Unity, which reports the key's state in the current
		/// frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
	}
}
