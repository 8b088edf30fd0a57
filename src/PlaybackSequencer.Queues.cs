using UnityEngine;

/// <summary>
/// Puts the chart's events in their queues from a start beat on, and works out the most points and
/// taps the chart can give.
/// </summary>
public partial class PlaybackSequencer {
	/// <summary>
	/// Hold score ticks come every quarter beat from half a beat into the hold up to its end.
	/// </summary>
	private const float HoldTickBeats = 0.25f;

	/// <summary>
	/// Starts playback over at startBeat: spawned notes go, the events at or after that beat are
	/// queued again (notes only when their whole lead-in is still ahead), and the tempo, tick rate
	/// and freeze are back to their starting values.
	/// </summary>
	public void Reset(float startBeat) {
		this.ClearSpawnedObjects();
		this.pendingNotes.Clear();
		foreach (EventBase e in this.events) {
			e.ResetTrigger();
			if (this.EnqueueNoteEvent(e, startBeat)) {
				continue;
			}
			if (this.EnqueueBpmChangeEvent(e, startBeat)) {
				continue;
			}
			if (this.EnqueueFreezeEvent(e, startBeat)) {
				continue;
			}
			if (this.EnqueueBackgroundEvent(e, startBeat)) {
				continue;
			}
			this.EnqueueTickRateEvent(e, startBeat);
		}
		this.songTime = this.BeatsToTime(startBeat);
		this.freezeTimeRemaining = 0.0;
		this.currentBpm = this.initialBpm;
		this.tickRate = 1f;
		this.beatPulse = 0f;
	}

	/// <summary>
	/// The points of a round with every tap and hold tick at the best timing and placement, by
	/// GameplayMgr's point tables.
	/// </summary>
	public uint CalcMaxScore() {
		GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
		uint tapPoints = Playspace.MaxPoints(gameplay.TapTimingPoints) + Playspace.MaxPoints(gameplay.TapPositionPoints);
		uint holdTickPoints = Playspace.MaxPoints(gameplay.HoldTickPositionPoints);
		uint maxScore = 0u;
		foreach (EventBase e in this.events) {
			NoteEvent noteEvent = e as NoteEvent;
			if (noteEvent == null) {
				continue;
			}
			uint taps = (uint)(1 + noteEvent.MultiTapOffsets.Length);
			maxScore += taps * tapPoints;
			if (noteEvent.Duration > 0f) {
				maxScore += taps * CalcHoldTicks(noteEvent.Duration) * holdTickPoints;
			}
		}
		return maxScore;
	}

	/// <summary>
	/// The taps of the chart: one per note and one per extra tap of a multi-tap note.
	/// </summary>
	public int CalcMaxTaps() {
		int taps = 0;
		foreach (EventBase e in this.events) {
			NoteEvent noteEvent = e as NoteEvent;
			if (noteEvent != null) {
				taps += 1 + noteEvent.MultiTapOffsets.Length;
			}
		}
		return taps;
	}

	private static uint CalcHoldTicks(float duration) {
		return (uint)Mathf.Max(0, Mathf.FloorToInt(duration / HoldTickBeats) - 1);
	}
}
