/*
 * Drives chart playback in a Unity scene: the chart's notes and timed events are loaded into an
 * event list, and each Tick advances a song clock from audio time, applies tempo, freeze,
 * tick-rate and background events, and spawns, groups and retires notes. Song time is kept in
 * seconds at the initial BPM, so beats and time convert at a fixed rate while tempo changes scale
 * how fast the clock moves. Notes, taps, position indicators and path nodes come from stacks of
 * deactivated instances that DoResetObjectPools refills across frames. Init must run first,
 * because it sets the singleton, playspace and note prefab that the rest reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class PlaybackSequencer {
	// Pool base sizes
	private const int NotePoolBaseSize = 50;
	/// <summary>
	/// Taps and path nodes get larger pools than notes, since several of them can be requested for
	/// each note.
	/// </summary>
	private const int TapPoolBaseSize = 100;
	private const int PositionIndicatorPoolBaseSize = 50;
	private const int PathNodePoolBaseSize = 800;

	/// <summary>
	/// Raised once, at the end of DoResetObjectPools, after every pool has been filled.
	/// </summary>
	public PlaybackSequencer.ResetObjectsPoolCompletedEvent OnResetObjectsPoolCompleted;

	private Stack<Note> notePool = new Stack<Note>(NotePoolBaseSize);
	private Stack<Tap> tapPool = new Stack<Tap>(TapPoolBaseSize);
	private Stack<PositionIndicator> posIndicatorPool = new Stack<PositionIndicator>(PositionIndicatorPoolBaseSize);
	private Stack<PathNode> pathNodePool = new Stack<PathNode>(PathNodePoolBaseSize);

	/// <summary>
	/// Limit on how many distinct beats of upcoming notes Tick un-limits at once; notes at the same
	/// beat share one slot.
	/// </summary>
	private int maxVisibleNotes = 5;

	/// <summary>
	/// Set by tick-rate events in Tick and exposed as PlaybackRate; it does not change the song
	/// clock in this class.
	/// </summary>
	private float tickRate = 1f;
	private Transform playspaceTransform;
	private float initialBpm;
	private float currentBpm;
	/// <summary>
	/// Seconds measured at the initial BPM, so TimeToBeats(songTime) is the current beat whatever
	/// the current tempo is.
	/// </summary>
	private double songTime;
	/// <summary>
	/// Song seconds still held by the current freeze; while positive, Tick spends audio time on
	/// this instead of on songTime.
	/// </summary>
	private double freezeTimeRemaining;

	private List<EventBase> events = new List<EventBase>();
	private Queue<NoteEvent> noteEventQueue = new Queue<NoteEvent>();
	private Queue<TickRateEvent> tickRateEventQueue = new Queue<TickRateEvent>();

	/// <summary>
	/// The current target group: notes that share one beat, compared with Mathf.Approximately.
	/// AddToActiveNotes clears it when a note at another beat arrives.
	/// </summary>
	private List<Note> activeNotes = new List<Note>(10);
	private List<Note> spawnedNotes = new List<Note>(500);
	private List<Tap> spawnedTaps = new List<Tap>(500);
	private List<PositionIndicator> spawnedPositionIndicators = new List<PositionIndicator>(500);
	private List<PathNode> spawnedPathNodes = new List<PathNode>(500);

	/// <summary>
	/// Notes already spawned inside the spawn horizon but not yet part of the active group, kept in
	/// beat order.
	/// </summary>
	private Queue<Note> pendingNotes = new Queue<Note>();
	private Queue<BPMChangeEvent> bpmChangeQueue = new Queue<BPMChangeEvent>();
	private Queue<BackgroundEvent> backgroundEventQueue = new Queue<BackgroundEvent>();
	private Queue<FreezeEvent> freezeEventQueue = new Queue<FreezeEvent>();

	private GameObject notePrefab;
	private GameObject tapPrefab;
	private GameObject pathNodePrefab;
	private GameObject positionIndicatorPrefab;
	private Playspace playspace;

	private Queue<QuantizationOffsetEvent> quantizationOffsetEvents = new Queue<QuantizationOffsetEvent>();

	private static PlaybackSequencer instance;

	private float beatPulse;

	public static PlaybackSequencer Instance {
		get {
			return PlaybackSequencer.instance;
		}
		private set {
			PlaybackSequencer.instance = value;
		}
	}

	public float InitialBpm { get { return this.initialBpm; } }
	public float CurrentBpm { get { return this.currentBpm; } }

	/// <summary>
	/// Loading the chart runs before Reset(0) so that the event list is filled first. The tap,
	/// path-node and indicator prefabs are cleared here because DoResetObjectPools takes them from
	/// the first note it creates.
	/// </summary>
	public void Init(Playspace playspace, GameObject notePrefab, float initalBPM, ChartData chartData) {
		Instance = this;

		this.playspaceTransform = playspace.transform;
		this.playspace = playspace;
		this.initialBpm = initalBPM;
		this.currentBpm = this.initialBpm;
		this.notePrefab = notePrefab;
		this.tapPrefab = null;
		this.pathNodePrefab = null;
		this.positionIndicatorPrefab = null;
		this.LoadChart(chartData);
		Tap.ResetEffectCache();
		this.Reset(0.0f);
	}

	/// <summary>
	/// Coroutine that rebuilds every pool, yielding once every ten instantiations and between
	/// pools, so the work is spread over frames instead of stalling one. The note pool is filled
	/// first because the other three prefabs are read from a note instance.
	/// </summary>
	public IEnumerator DoResetObjectPools() {
		this.DestroyNotePool();
		this.DestroyTapPool();
		this.DestroyPositionIndicatorPool();
		this.DestroyPathNodePool();

		for (int noteIndex = 0; noteIndex < NotePoolBaseSize; noteIndex++) {
			if (noteIndex % 10 == 0) {
				yield return null;
			}
			GameObject noteObject = UnityEngine.Object.Instantiate(this.notePrefab) as GameObject;
			Note note = noteObject.GetComponent<Note>();
			note.PreCache();
			// Returning the new note pushes it deactivated onto the stack; the Remove from
			// spawnedNotes inside finds nothing, since the note was never spawned.
			this.ReturnNoteToPool(note);
			// Only the first note sets each prefab; later notes find it non-null and skip this.
			if (this.tapPrefab == null) {
				this.tapPrefab = note.TapPrefab.gameObject;
			}
			if (this.pathNodePrefab == null) {
				this.pathNodePrefab = note.PathNodePrefab.gameObject;
			}
			if (this.positionIndicatorPrefab == null) {
				this.positionIndicatorPrefab = note.PositionIndicatorPrefab.gameObject;
			}
		}
		yield return null;

		for (int tapIndex = 0; tapIndex < TapPoolBaseSize; tapIndex++) {
			if (tapIndex % 10 == 0) {
				yield return null;
			}
			GameObject tapObject = UnityEngine.Object.Instantiate(this.tapPrefab) as GameObject;
			Tap tap = tapObject.GetComponent<Tap>();
			tap.PreCache();
			this.ReturnTapToPool(tap);
		}
		yield return null;

		for (int positionIndicatorIndex = 0; positionIndicatorIndex < PositionIndicatorPoolBaseSize; positionIndicatorIndex++) {
			if (positionIndicatorIndex % 10 == 0) {
				yield return null;
			}
			GameObject positionIndicatorObject = UnityEngine.Object.Instantiate(this.positionIndicatorPrefab) as GameObject;
			PositionIndicator positionIndicator = positionIndicatorObject.GetComponent<PositionIndicator>();
			positionIndicator.PreCache();
			this.ReturnPositionIndicatorToPool(positionIndicator);
		}
		yield return null;

		for (int pathNodeIndex = 0; pathNodeIndex < PathNodePoolBaseSize; pathNodeIndex++) {
			if (pathNodeIndex % 10 == 0) {
				yield return null;
			}
			GameObject pathNodeObject = UnityEngine.Object.Instantiate(this.pathNodePrefab) as GameObject;
			PathNode pathNode = pathNodeObject.GetComponent<PathNode>();
			pathNode.PreCache();
			this.ReturnPathNodeToPool(pathNode);
		}

		// Subscribers can rely on every pool being full when this fires.
		if (this.OnResetObjectsPoolCompleted != null) {
			this.OnResetObjectsPoolCompleted();
		}
	}

	public void Shutdown() {
		this.ClearEvents();
	}

	/// <summary>
	/// A null chart leaves the current events untouched. Notes are added and sorted before the
	/// other event types are appended, so only the note events are ordered by the Sort; the later
	/// events keep chart order.
	/// </summary>
	private void LoadChart(ChartData chartData) {
		if (chartData == null) {
			return;
		}
		else {
			this.ClearEvents();
			this.events = new List<EventBase>();
			foreach (NoteData notes in chartData.Notes) {
				this.AddNoteEvent(notes);
			}
			SubSystem<VisualizationMgr>.Instance.Reset();
			this.events.Sort();
			// Each event record goes through all five Add methods, and the as-cast in each lets
			// only the matching method store it.
			foreach (EventData events in chartData.Events) {
				this.AddBpmChangeEvent(events);
				this.AddFreezeEvent(events);
				this.AddBackgroundEvent(events);
				this.AddTickRateEvent(events);
				this.AddQuantizationOffsetEvent(events);
			}
			// Runs after the loop so it sees every background name registered by
			// AddBackgroundEvent.
			SubSystem<VisualizationMgr>.Instance.PrepareBackgrounds();
			return;
		}
	}

	private void AddBackgroundEvent(EventData ed) {
		BackgroundEffectData backgroundEffectData = ed as BackgroundEffectData;
		if (backgroundEffectData == null) {
			return;
		}
		else {
			BackgroundEvent backgroundEvent = new BackgroundEvent(backgroundEffectData);
			// Only backgrounds of type 0 are registered with the visualization manager by name;
			// every background event still joins the event list.
			if (backgroundEvent.Type == 0) {
				SubSystem<VisualizationMgr>.Instance.AddBackgroundEvent(backgroundEffectData.Name);
			}
			this.events.Add(backgroundEvent);
			return;
		}
	}

	private void AddNoteEvent(NoteData n) {
		NoteEvent item = new NoteEvent(n);
		this.events.Add(item);
	}

	private void AddBpmChangeEvent(EventData ed) {
		BPMChangeData bPMChangeData = ed as BPMChangeData;
		if (bPMChangeData == null) {
			return;
		}
		else {
			this.events.Add(new BPMChangeEvent(bPMChangeData));
			return;
		}
	}

	private void AddFreezeEvent(EventData ed) {
		FreezeEventData freezeEventData = ed as FreezeEventData;
		if (freezeEventData == null) {
			return;
		}
		else {
			this.events.Add(new FreezeEvent(freezeEventData));
			return;
		}
	}

	private void AddTickRateEvent(EventData ed) {
		TickRateData tickRateData = ed as TickRateData;
		if (tickRateData == null) {
			return;
		}
		else {
			this.events.Add(new TickRateEvent(tickRateData));
			return;
		}
	}

	private void AddQuantizationOffsetEvent(EventData ed) {
		QuantizationOffsetData rawData = ed as QuantizationOffsetData;
		if (rawData == null) {
			return;
		}
		else {
			// Quantization offsets are kept in their own queue rather than in events, and
			// GetBeatQuantizationOffset reads them.
			this.quantizationOffsetEvents.Enqueue(new QuantizationOffsetEvent(rawData));
			return;
		}
	}

	/// <summary>
	/// Destroys spawned notes and taps, empties the runtime queues and resets songTime to zero
	/// before clearing the loaded events.
	/// </summary>
	private void ClearEvents() {
		this.ClearSpawnedObjects();
		this.events.Clear();
		this.quantizationOffsetEvents.Clear();
	}

	private void ClearSpawnedObjects() {
		foreach (Note n in this.spawnedNotes) {
			UnityEngine.Object.DestroyObject(n.gameObject);
		}
		foreach (Tap t in this.spawnedTaps) {
			UnityEngine.Object.DestroyObject(t.gameObject);
		}
		this.spawnedNotes.Clear();
		this.spawnedTaps.Clear();
		this.noteEventQueue.Clear();
		this.backgroundEventQueue.Clear();
		this.activeNotes.Clear();
		this.bpmChangeQueue.Clear();
		this.freezeEventQueue.Clear();
		this.tickRateEventQueue.Clear();
		this.songTime = 0.0;
	}

	/// <summary>
	/// Queues a note only when its beat minus the playspace's kcg is at or after the offset. With
	/// kcg 4 and offset 10, a note at beat 13 gives 9 and is skipped, while beat 14 is queued.
	/// Returns false for other event types too.
	/// </summary>
	private bool EnqueueNoteEvent(EventBase e, float offset) {
		NoteEvent noteEvent = e as NoteEvent;
		if (noteEvent != null) {
			if (noteEvent.Beat - (double)this.playspace.kcg >= (double)offset) {
				this.noteEventQueue.Enqueue(noteEvent);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sums the offsets of every quantization event at or before the beat. Offsets 0.1 at beat 4
	/// and -0.05 at beat 8 give 0.1 at beat 6 and 0.05 at beat 8; before beat 4 the result is 0.
	/// </summary>
	public float GetBeatQuantizationOffset(float beat) {
		float result = 0f;
		for (int i = 0; i < this.quantizationOffsetEvents.Count; ++i) {
			QuantizationOffsetEvent quantizationOffsetEvent = this.quantizationOffsetEvents.ElementAt(i);
			if (quantizationOffsetEvent.Beat <= (double)beat) {
				result += quantizationOffsetEvent.Offset;
			}
		}
		return result;
	}

	/// <summary>
	/// Like the other Enqueue methods, the offset is a start beat: events before it are dropped,
	/// and true means the event was this type and was queued.
	/// </summary>
	private bool EnqueueBackgroundEvent(EventBase e, float offset) {
		BackgroundEvent backgroundEvent = e as BackgroundEvent;
		if (backgroundEvent != null) {
			if (backgroundEvent.Beat >= (double)offset) {
				this.backgroundEventQueue.Enqueue(backgroundEvent);
				return true;
			}
		}
		return false;
	}

	private bool EnqueueBpmChangeEvent(EventBase e, float offset) {
		BPMChangeEvent bPMChangeEvent = e as BPMChangeEvent;
		if (bPMChangeEvent != null && bPMChangeEvent.Beat >= (double)offset) {
			this.bpmChangeQueue.Enqueue(bPMChangeEvent);
			return true;
		}
		return false;
	}

	private bool EnqueueFreezeEvent(EventBase e, float offset) {
		FreezeEvent freezeEvent = e as FreezeEvent;
		if (freezeEvent != null) {
			if (freezeEvent.Beat >= (double)offset) {
				this.freezeEventQueue.Enqueue(freezeEvent);
				return true;
			}
		}
		return false;
	}

	private bool EnqueueTickRateEvent(EventBase e, float offset) {
		TickRateEvent tickRateEvent = e as TickRateEvent;
		if (tickRateEvent != null) {
			if (tickRateEvent.Beat >= (double)offset) {
				this.tickRateEventQueue.Enqueue(tickRateEvent);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses the initial BPM only: at 120 BPM there are 2 beats per second, so 6 beats is 3 seconds.
	/// TimeToBeats is the exact inverse.
	/// </summary>
	public double BeatsToTime(double beats) {
		float beatsPerSecond = this.initialBpm / 60f;
		return beats / (double)beatsPerSecond;
	}

	public double TimeToBeats(double time) {
		float beatsPerSecond = this.initialBpm / 60f;
		return time * (double)beatsPerSecond;
	}

	/// <summary>
	/// Order matters: freezes adjust the clock before the beat is computed, the active group
	/// advances before new notes spawn so that spawned notes can join it, and the BPM updates last,
	/// taking effect on the next Tick.
	/// </summary>
	public void Tick(float audioDeltaTime, float audioTotalTime) {
		// Audio time scaled by tempo ratio: at initial 120 and current 180 BPM, 0.1 s of audio
		// moves the song 0.15 s.
		double songTimeDelta = (double)audioDeltaTime * (double)(this.currentBpm / this.initialBpm);
		// During a freeze the delta is consumed by the freeze; only what overshoots it moves
		// songTime. With 0.05 s left and a 0.15 s delta, the freeze ends and 0.1 s is added.
		if (this.freezeTimeRemaining > 0.0) {
			this.freezeTimeRemaining -= songTimeDelta;
			double freezeOvershoot;

			if (this.freezeTimeRemaining <= 0.0) {
				freezeOvershoot = Math.Abs(this.freezeTimeRemaining);
			}
			else {
				freezeOvershoot = 0.0;
			}
			songTimeDelta = freezeOvershoot;
		}
		this.songTime += songTimeDelta;
		double reachedBeat = this.TimeToBeats(this.songTime);
		// At most one freeze starts per Tick; the clock is then rolled back to the freeze beat and
		// the beats already passed are taken off its length. At 120 BPM with a 1-beat freeze at
		// beat 10, reaching beat 10.2 sets songTime back 0.1 s and leaves 0.4 s of freeze.
		FreezeEvent freezeEvent = this.TickStopEvents((float)reachedBeat);
		if (freezeEvent != null) {
			double beatsPastFreeze = reachedBeat - freezeEvent.Beat;
			this.songTime -= this.BeatsToTime(beatsPastFreeze);
			this.freezeTimeRemaining = this.BeatsToTime(freezeEvent.BeatDuration - beatsPastFreeze);
		}
		float beatsPerSecond = this.initialBpm / 60f;
		double currentBeat = this.songTime * (double)beatsPerSecond;
		// Notes at or before this beat may be spawned, kcg beats ahead of the current beat.
		double spawnHorizonBeat = currentBeat + (double)this.playspace.kcg;
		// At most one background event and one tick-rate event fire per Tick, even when several
		// are already due.
		if (this.backgroundEventQueue.Count > 0) {
			BackgroundEvent backgroundEvent = this.backgroundEventQueue.Peek();
			if (backgroundEvent.Beat <= currentBeat) {
				SubSystem<VisualizationMgr>.Instance.PlayBackgroundEvent(this.backgroundEventQueue.Dequeue());
			}
		}
		if (this.tickRateEventQueue.Count > 0) {
			TickRateEvent tickRateEvent = this.tickRateEventQueue.Peek();
			if (tickRateEvent.Beat <= currentBeat) {
				this.tickRate = this.tickRateEventQueue.Dequeue().Rate;
			}
		}
		// The group moves on unless its first note is alive, not tapped out and still ahead of the
		// current beat; an empty group always moves on.
		bool advanceActiveGroup = true;
		if (this.activeNotes.Count > 0) {
			Note note = this.activeNotes[0];
			if (note != null) {
				if (!note.IsDead) {
					if (!note.TappedOut) {
						if (note.Beat > currentBeat) {
							advanceActiveGroup = false;
						}
					}
				}
			}
		}
		if (advanceActiveGroup) {
			if (this.pendingNotes.Count > 0) {
				Note nextNote = this.pendingNotes.Dequeue();
				this.AddToActiveNotes(nextNote);
				// Pulls in every further pending note at the same beat as the new head, so chords
				// become active together.
				while (this.pendingNotes.Count > 0) {
					Note pendingNote = this.pendingNotes.Peek();
					if (this.activeNotes != null && this.activeNotes.Count > 0) {
						if (Mathf.Approximately(this.activeNotes[0].Beat, pendingNote.Beat)) {
							this.AddToActiveNotes(this.pendingNotes.Dequeue());
							continue;
						}
					}
					break;
				}
			}
			else {
				// Nothing is pending, so the finished group is cleared.
				this.AddToActiveNotes(null);
			}
		}
		while (this.noteEventQueue.Count > 0) {
			NoteEvent noteEvent = this.noteEventQueue.Peek();
			bool activateNow;
			// A note joins the active group at once when there is no active or pending note at
			// all, or when it shares the beat of the current group.
			if (this.activeNotes.Count != 0 || this.pendingNotes.Count != 0) {
				if (this.activeNotes.Count > 0) {
					activateNow = Mathf.Approximately(this.activeNotes[0].Beat, noteEvent.Beat);
				}
				else {
					activateNow = false;
				}
			}
			else {
				activateNow = true;
			}
			// Spawning stops at the first event beyond the horizon that cannot join the group,
			// which keeps the queue in beat order.
			if (noteEvent.Beat <= spawnHorizonBeat || activateNow) {
				Note newNote = this.SpawnNote(noteEvent);
				if (newNote != null) {
					// Every new note starts limited; the visibility pass below clears the flag for
					// those inside the first maxVisibleNotes beats.
					newNote.Limit = true;
					if (activateNow) {
						this.AddToActiveNotes(newNote);
					}
					else {
						this.pendingNotes.Enqueue(newNote);
					}
					this.noteEventQueue.Dequeue();
					continue;
				}
			}
			break;
		}
		// Once the current group's first note is tapped out, the next pending note is asked for
		// its position indicator on each Tick.
		if (this.activeNotes.Count > 0) {
			if (this.activeNotes[0].TappedOut) {
				if (this.pendingNotes.Count > 0) {
					Note nextPendingNote = this.pendingNotes.Peek();
					nextPendingNote.SpawnPositionIndicator();
				}
			}
		}
		// Walks spawned notes in spawn order and un-limits those in the first five distinct beats.
		// For notes at beats 4, 4, 5, 6, 7, 8, 9, the two at beat 4 share a slot, beats 5 to 8 use
		// the rest, and beat 9 stays limited.
		int visibleSlotsLeft = this.maxVisibleNotes;
		float lastCountedBeat = 0f;
		bool slotsExhausted = false;
		// Dead notes are collected and pooled after the loop, because ReturnNoteToPool removes
		// from spawnedNotes and would shift the indices being walked.
		List<Note> deadNotes = new List<Note>();
		int count = this.spawnedNotes.Count;
		for (int i = 0; i < count; i++) {
			Note spawnedNote = this.spawnedNotes[i];
			spawnedNote.Tick((float)currentBeat, this.currentBpm / 60f);
			if (spawnedNote.IsDead) {
				deadNotes.Add(spawnedNote);
			}
			else if (!spawnedNote.TappedOut) {
				if (!Mathf.Approximately(spawnedNote.Beat, lastCountedBeat) || slotsExhausted) {
					if (visibleSlotsLeft > 0) {
						spawnedNote.Limit = false;
						lastCountedBeat = spawnedNote.Beat;
						visibleSlotsLeft--;
					}
					else if (visibleSlotsLeft <= 0) {
						slotsExhausted = true;
					}
				}
				else {
					spawnedNote.Limit = false;
				}
			}
		}
		count = deadNotes.Count;
		for (int l = 0; l < count; l++) {
			Note deadNote = deadNotes[l];
			this.ReturnNoteToPool(deadNote);
		}
		SubSystem<VisualizationMgr>.Instance.Tick((float)currentBeat, beatsPerSecond);
		// Is 0 on whole beats and 1 halfway between them; beat 2.5 gives 1.
		this.beatPulse = Mathf.Abs(Mathf.Sin((float)currentBeat * Mathf.PI));
		this.UpdateBpm((float)currentBeat);
	}

	public float PlaybackRate { get { return this.tickRate; } }

	/// <summary>
	/// Passing null clears a non-empty group. A note at a different beat from the current head
	/// clears it before being added, and a matching beat appends to it.
	/// </summary>
	protected void AddToActiveNotes(Note note) {
		if (this.activeNotes.Count > 0) {
			if (note == null || (this.activeNotes[0] != null && !Mathf.Approximately(this.activeNotes[0].Beat, note.Beat))) {
				this.activeNotes.Clear();
			}
		}
		if (note != null) {
			this.activeNotes.Add(note);
			note.SpawnPositionIndicator();
		}
	}

	protected Note SpawnNote(NoteEvent noteEvent) {
		Note result = this.GetNoteFromPool(noteEvent);
		return result;
	}

	/// <summary>
	/// Applies at most one due tempo change per call, so two changes due in the same Tick take two
	/// Ticks.
	/// </summary>
	private void UpdateBpm(float beat) {
		if (this.bpmChangeQueue.Count <= 0) {
			return;
		}
		else {
			BPMChangeEvent bPMChangeEvent = this.bpmChangeQueue.Peek();
			if (bPMChangeEvent != null) {
				if (bPMChangeEvent.Beat <= beat) {
					this.currentBpm = this.bpmChangeQueue.Dequeue().BPM;
				}
			}
			return;
		}
	}

	/// <summary>
	/// Removes and returns the next freeze once its beat is reached; Tick uses the returned event
	/// to start the freeze.
	/// </summary>
	public FreezeEvent TickStopEvents(float beat) {
		if (this.freezeEventQueue.Count > 0) {
			FreezeEvent freezeEvent = this.freezeEventQueue.Peek();
			if (freezeEvent.Beat <= (double)beat) {
				this.freezeEventQueue.Dequeue();
				return freezeEvent;
			}
		}
		return null;
	}

	private void DestroyPathNodePool() {
		while (this.pathNodePool.Count<PathNode>() > 0) {
			PathNode pathNode = this.pathNodePool.Pop();
			UnityEngine.Object.DestroyObject(pathNode.gameObject);
		}
	}

	/// <summary>
	/// Detaches, resets and deactivates the node before pushing it, so a node taken from the pool
	/// starts unparented and clean.
	/// </summary>
	public void ReturnPathNodeToPool(PathNode pathNode) {
		pathNode.transform.parent = null;
		pathNode.Reset();
		pathNode.gameObject.SetActive(false);
		this.spawnedPathNodes.Remove(pathNode);
		this.pathNodePool.Push(pathNode);
	}

	/// <summary>
	/// Reuses a pooled node or instantiates a new one when the stack is empty, so the pool size is
	/// a starting size, not a cap. The node is tracked in spawnedPathNodes until it is returned.
	/// </summary>
	public PathNode GetPathNodeFromPool() {
		PathNode pathNode = this.pathNodePool.Count > 0 ? this.pathNodePool.Pop() : null;
		if (pathNode != null) {
			pathNode.gameObject.SetActive(true);
		}
		else {
			pathNode = (UnityEngine.Object.Instantiate(this.pathNodePrefab) as GameObject).GetComponent<PathNode>();
			pathNode.PreCache();
		}
		if (pathNode == null) {
			// Reached when the prefab has no PathNode component, because GetComponent then gives
			// null.
			throw new Exception("Node prefab not instantiated, no PathNode component found on prefab!");
		}
		else {
			this.spawnedPathNodes.Add(pathNode);
			return pathNode;
		}
	}

	private void DestroyPositionIndicatorPool() {
		while (this.posIndicatorPool.Count<PositionIndicator>() > 0) {
			PositionIndicator positionIndicator = this.posIndicatorPool.Pop();
			UnityEngine.Object.DestroyObject(positionIndicator.gameObject);
		}
	}

	public void ReturnPositionIndicatorToPool(PositionIndicator posInd) {
		posInd.transform.parent = null;
		posInd.Reset();
		posInd.gameObject.SetActive(false);
		this.spawnedPositionIndicators.Remove(posInd);
		this.posIndicatorPool.Push(posInd);
	}

	/// <summary>
	/// Same pop-or-instantiate scheme as path nodes, tracking the result in
	/// spawnedPositionIndicators.
	/// </summary>
	public PositionIndicator GetPositionIndicatorFromPool() {
		PositionIndicator positionIndicator = this.posIndicatorPool.Count > 0 ? this.posIndicatorPool.Pop() : null;
		if (positionIndicator != null) {
			positionIndicator.gameObject.SetActive(true);
		}
		else {
			positionIndicator = (UnityEngine.Object.Instantiate(this.positionIndicatorPrefab) as GameObject).GetComponent<PositionIndicator>();
			positionIndicator.PreCache();
		}
		if (positionIndicator == null) {
			throw new Exception("Node prefab not instantiated, no PositionIndicator component found on prefab!");
		}
		else {
			this.spawnedPositionIndicators.Add(positionIndicator);
			return positionIndicator;
		}
	}

	private void DestroyTapPool() {
		while (this.tapPool.Count<Tap>() > 0) {
			Tap tap = this.tapPool.Pop();
			UnityEngine.Object.DestroyObject(tap.gameObject);
		}
	}

	/// <summary>
	/// Tap uses ResetTap, not Reset, before it is deactivated and pushed.
	/// </summary>
	public void ReturnTapToPool(Tap tap) {
		tap.transform.parent = null;
		tap.ResetTap();
		tap.gameObject.SetActive(false);
		this.spawnedTaps.Remove(tap);
		this.tapPool.Push(tap);
	}

	/// <summary>
	/// Taps made here also land in spawnedTaps, which ClearSpawnedObjects destroys outright instead
	/// of pooling.
	/// </summary>
	public Tap GetTapFromPool() {
		Tap tap = this.tapPool.Count > 0 ? this.tapPool.Pop() : null;
		if (tap != null) {
			tap.gameObject.SetActive(true);
		}
		else {
			tap = (UnityEngine.Object.Instantiate(this.tapPrefab) as GameObject).GetComponent<Tap>();
			tap.PreCache();
		}
		if (tap == null) {
			throw new Exception("Node prefab not instantiated, no Tap component found on prefab!");
		}
		else {
			this.spawnedTaps.Add(tap);
			return tap;
		}
	}

	private void DestroyNotePool() {
		while (this.notePool.Count<Note>() > 0) {
			Note note = this.notePool.Pop();
			UnityEngine.Object.DestroyObject(note.gameObject);
		}
	}

	/// <summary>
	/// The note is deactivated before ResetNote runs, and the Remove finds nothing for notes that
	/// were never spawned, as in pool filling.
	/// </summary>
	private void ReturnNoteToPool(Note note) {
		note.gameObject.SetActive(false);
		this.spawnedNotes.Remove(note);
		note.ResetNote();
		this.notePool.Push(note);
	}

	/// <summary>
	/// Unlike the other Get methods, this parents the note under the playspace and initializes it
	/// from the event before tracking it in spawnedNotes.
	/// </summary>
	private Note GetNoteFromPool(NoteEvent noteEvent) {
		Note note = this.notePool.Count > 0 ? this.notePool.Pop() : null;
		if (note != null) {
			note.gameObject.SetActive(true);
		}
		else {
			note = (UnityEngine.Object.Instantiate(this.notePrefab) as GameObject).GetComponent<Note>();
			note.PreCache();
		}
		if (note == null) {
			throw new Exception("Node prefab not instantiated, no Note component found on prefab!");
		}
		else {
			note.transform.parent = this.playspaceTransform;
			note.Init(noteEvent);
			this.spawnedNotes.Add(note);
			return note;
		}
	}

	public float BeatPulse { get { return this.beatPulse; } }

	public delegate void ResetObjectsPoolCompletedEvent();
}
