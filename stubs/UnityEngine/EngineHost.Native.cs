// The engine stand-in's own controls (Unity has no such class), for the plug-in stand-ins: callbacks
// that a device's native services (ads, the app store) send back to the game on a later frame, and
// the end of the application, after which the plug-ins start afresh as in a new process.
using System;
using System.Collections;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		sealed class LaterRunner : MonoBehaviour
		{
		}

		static LaterRunner s_Later;

		/// <summary>Raised when Shutdown has ended the application; the plug-in stand-ins forget their state.</summary>
		internal static event Action ApplicationEnded;

		/// <summary>Runs the action after the delay in seconds, or on the next frame for 0, as a native callback.</summary>
		internal static void Later(float seconds, Action action)
		{
			if (s_Later == null)
			{
				GameObject go = new GameObject("EngineHost (native callbacks)");
				go.hideFlags = HideFlags.HideAndDontSave;
				s_Later = go.AddComponent<LaterRunner>();
			}
			s_Later.StartCoroutine(Wait(seconds, action));
		}

		static IEnumerator Wait(float seconds, Action action)
		{
			if (seconds > 0f)
			{
				yield return new WaitForSeconds(seconds);
			}
			else
			{
				yield return null;
			}
			action();
		}
	}
}
