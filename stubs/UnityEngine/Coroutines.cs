// Stand-in for the Unity 4 engine: the things a coroutine may yield (Coroutine, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		/// <summary>True while the coroutine that yielded this must keep waiting (the stand-in's own hook).</summary>
		internal virtual bool KeepWaiting { get { return false; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal MonoBehaviour m_Owner;
		internal object m_Waiting;
		internal float m_ResumeAt;
		internal bool m_Stopped;
		internal bool m_Finished;

		internal override bool KeepWaiting { get { return !m_Finished && !m_Stopped; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; } = true;

		internal override bool KeepWaiting { get { return !isDone; } }
	}
}
