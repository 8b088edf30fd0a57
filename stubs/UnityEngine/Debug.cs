// Stand-in for the Unity 4 engine (UnityEngine.Debug): writes to the console and hands each entry to
// the callbacks registered with Application.RegisterLogCallback.
using System;
using System.IO;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		/// <summary>Where entries are written (the stand-in's own setting); null writes nothing.</summary>
		public static TextWriter Output = Console.Error;

		public static void Log(object message) { Write(message, LogType.Log, null); }
		public static void LogWarning(object message) { Write(message, LogType.Warning, null); }
		public static void LogError(object message) { Write(message, LogType.Error, null); }
		public static void LogException(Exception exception) { Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace); }

		static void Write(object message, LogType type, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			Output?.WriteLine((type == LogType.Log ? "" : type + ": ") + text + (stackTrace != null ? Environment.NewLine + stackTrace : ""));
			Application.Logged(text, stackTrace ?? "", type);
		}
	}
}
