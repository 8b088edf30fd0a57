// Stand-in for the Thread Ninja plug-in (CielaSpike): StartCoroutineAsync runs the routine as a
// coroutine on the engine's frame loop. The markers Ninja.JumpBack (to a background thread) and
// Ninja.JumpToUnity (back to the main thread) only mark where the routine would hop, so the routine
// goes on at once; whatever else it yields (null, WaitForSeconds, WWW, a nested routine) waits as in
// any coroutine.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CielaSpike
{
	public static class Ninja
	{
		sealed class Marker
		{
		}

		public static readonly object JumpBack = new Marker();
		public static readonly object JumpToUnity = new Marker();

		internal static bool IsMarker(object yielded) { return yielded is Marker; }
	}

	/// <summary>The handle of a routine started with StartCoroutineAsync.</summary>
	public sealed class Task
	{
		internal Task() { }
	}

	public static class ThreadNinjaMonoBehaviourExtensions
	{
		public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
		{
			task = new Task();
			return behaviour.StartCoroutine(WithoutMarkers(routine));
		}

		static IEnumerator WithoutMarkers(IEnumerator routine)
		{
			Stack<IEnumerator> stack = new Stack<IEnumerator>();
			stack.Push(routine);
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				if (!top.MoveNext())
				{
					stack.Pop();
				}
				else if (top.Current is IEnumerator nested)
				{
					stack.Push(nested);
				}
				else if (!Ninja.IsMarker(top.Current))
				{
					yield return top.Current;
				}
			}
		}
	}
}
