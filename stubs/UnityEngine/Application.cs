// Stand-in for the Unity 4 engine (UnityEngine.Application): scene loading through the scenes that the
// host registered with EngineHost, the data paths, the platform (this is the Android build) and the log
// callbacks.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_Log;
		static LogCallback s_LogThreaded;
		static string s_PersistentDataPath;

		public static bool isPlaying { get; internal set; }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string dataPath { get; set; } = AppContext.BaseDirectory;
		/// <summary>The last address handed to OpenURL (the stand-in opens nothing).</summary>
		public static string LastOpenedURL { get; private set; }

		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = Path.GetFullPath(value); PlayerPrefs.Reload(); }
		}

		public static void LoadLevelAdditive(string name) { EngineHost.LoadLevel(name); }

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Debug.Log("OpenURL " + url);
		}

		public static void Quit() { EngineHost.QuitRequested = true; }

		public static void RegisterLogCallback(LogCallback handler) { s_Log = handler; }
		public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogThreaded = handler; }

		internal static void Logged(string condition, string stackTrace, LogType type)
		{
			s_Log?.Invoke(condition, stackTrace, type);
			s_LogThreaded?.Invoke(condition, stackTrace, type);
		}
	}
}
