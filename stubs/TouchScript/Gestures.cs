// Stand-in for the TouchScript plug-in: gestures and their state-change events. A tap gesture is
// recognized when a touch that began on its object is released over it (TouchManager feeds them).
using System;
using TouchScript.Events;
using UnityEngine;

namespace TouchScript.Events
{
	public class GestureStateChangeEventArgs : EventArgs
	{
		public GestureStateChangeEventArgs(Gestures.Gesture.GestureState state, Gestures.Gesture.GestureState previousState)
		{
			State = state;
			PreviousState = previousState;
		}

		public Gestures.Gesture.GestureState State { get; private set; }
		public Gestures.Gesture.GestureState PreviousState { get; private set; }
	}
}

namespace TouchScript.Gestures
{
	public abstract class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Possible,
			Began,
			Changed,
			Ended,
			Recognized = Ended
		}

		RaycastHit m_Hit;

		public event EventHandler<GestureStateChangeEventArgs> StateChanged;

		public GestureState State { get; private set; }

		/// <summary>Where the last touch hit this gesture's object; false when no touch has.</summary>
		public bool GetTargetHitResult(out RaycastHit hit)
		{
			hit = m_Hit;
			return hit.collider != null;
		}

		internal void TouchBegan(RaycastHit hit) { m_Hit = hit; }

		internal void TouchEnded(RaycastHit hit)
		{
			m_Hit = hit;
			SetState(GestureState.Recognized);
			State = GestureState.Possible;
		}

		void SetState(GestureState state)
		{
			GestureState previous = State;
			State = state;
			StateChanged?.Invoke(this, new GestureStateChangeEventArgs(state, previous));
		}
	}

	public class TapGesture : Gesture
	{
	}
}

namespace TouchScript.Gestures.Simple
{
	public class SimpleTapGesture : Gesture
	{
	}
}

namespace TouchScript.Behaviors
{
	// The plug-in's namespace of ready-made behaviours: Spawner.cs imports it and uses nothing from it.
	internal static class Namespace
	{
	}
}
