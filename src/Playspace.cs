using System.Collections.Generic;
using TouchScript;
using UnityEngine;

/// <summary>
/// The plane the notes are played on: the parent of the note objects. It holds the timing windows,
/// scales and beat spans the notes read, maps chart positions to its local space, passes the
/// judgements of the taps on to GameplayMgr as points, combo and life, and routes the touches of
/// the touch screen to the taps of the notes under them.
/// </summary>
public class Playspace : MonoBehaviour
{
	#region Play modes

	public bool AutoPlay;
	public bool TutorialPlay;
	public bool TutorialFingerLR;
	/// <summary>
	/// Radius, in local units, of the random spot autoplay taps and holds around a note's centre.
	/// </summary>
	public float AutoPlayAccuracy = 0.0f;
	/// <summary>
	/// Seconds, centred on the beat, within which autoplay taps.
	/// </summary>
	public float AutoPlayTimingWindow = 0.0f;
	public float TutorialPlayEarlyByBeat = 0.5f;
	public float TutorialPlayTriggerTimeOffset = 0.2f;

	#endregion

	#region Judgement windows (seconds, full width centred on the beat)

	public float PerfectWindowTime = 0.1f;
	public float GoodHitWindowTime = 0.2f;
	public float EarlyLateHitWindowTime = 0.3f;
	public float HoldGraceWindowTime = 0.15f;

	#endregion

	#region Layout

	/// <summary>
	/// Local units from the centre to the side edge; chart X runs from -1 to 1 across it.
	/// </summary>
	public float HalfWidth = 8.0f;
	/// <summary>
	/// Local units from the centre to the top edge; chart Y runs from -1 to 1 across it.
	/// </summary>
	public float HalfHeight = 4.5f;
	public float NoteScale = 1.0f;
	public float MovingNodeScale = 0.25f;
	public float TypeIndicatorScale = 0.5f;
	public int LimitNotes = 5;

	#endregion

	#region Beats

	/// <summary>
	/// Beats before its hit beat that a note is spawned and starts to fade in.
	/// </summary>
	public float kcg = 4.0f;
	public float RotateInBeats = 2.0f;
	public float RotateOutBeats = 2.0f;
	public float FadeInBeginningBeat = 4.0f;
	public float FadeInBeats = 2.0f;
	public float FadeOutBeats = 1.0f;
	public float HoldFadeOutBeats = 1.0f;
	public float NoteMinShowBeats = 4.0f;
	public float PathDisplayLeadBeats = 1.0f;
	/// <summary>
	/// Highest rise of a note's alpha per second.
	/// </summary>
	public float MinFadeInRate = 4.0f;

	#endregion

	#region Look

	public float BouncePeriod = 2.0f;
	public float NoteBackgroundBouncyness = 0.05f;
	public float NoteTapBouncyness = 0.05f;
	public float FlashIntensity = 1.0f;
	public float NoteFlashOnTime = 0.05f;
	public float NoteFlashTotalTime = 0.15f;
	public float NoteFlashTransitionTime = 0.1f;
	public ComboIndicator ComboIndicator;

	#endregion

	private Transform _cachedTransform;
	private TouchManager _touchManager;
	private readonly Dictionary<int, Tap> _touchedTaps = new Dictionary<int, Tap>();

	#region Layout

	public float CalcXPos(float x)
	{
		return x * HalfWidth;
	}

	public float CalcYPos(float y)
	{
		return y * HalfHeight;
	}

	public void LastTapPosition(Vector3 localPosition, float noteScale)
	{
		if (ComboIndicator != null)
		{
			ComboIndicator.LastTapPosition(localPosition, noteScale);
		}
	}

	#endregion

	#region Scoring

	public void ScoreTapPerfectHit(float timing, float distance)
	{
		GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
		gameplay.AddTapPerfectHit(timing);
		AddTapPoints(gameplay, timing, distance);
		ShowCombo(gameplay);
	}

	public void ScoreTapGoodHit(float timing, float distance)
	{
		GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
		gameplay.AddTapGoodHit(timing);
		AddTapPoints(gameplay, timing, distance);
		ShowCombo(gameplay);
	}

	public void ScoreTapEarlyHit(float timing, float distance)
	{
		ScoreTapOutsideGoodWindow(timing, distance);
	}

	public void ScoreTapLateHit(float timing, float distance)
	{
		ScoreTapOutsideGoodWindow(timing, distance);
	}

	public void ScoreTapTooSoonHit(float timing, float distance)
	{
	}

	public void ScoreTapTooLateHit(float timing, float distance)
	{
		ScoreTapOutsideGoodWindow(timing, distance);
	}

	public void ScoreTapMissed()
	{
		GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
		gameplay.AddTapMiss();
		gameplay.AddTapTimingPoints(0u, MaxPoints(gameplay.TapTimingPoints));
		gameplay.AddTapPositionPoints(1.0f, 0u, MaxPoints(gameplay.TapPositionPoints));
	}

	public void ScoreHoldTickHit(float distance, uint count)
	{
		GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
		gameplay.AddHoldTickHit(count);
		gameplay.AddHoldTickPositionPoints(distance, PointsFor(gameplay.HoldTickPositionPoints, distance) * count, MaxPoints(gameplay.HoldTickPositionPoints) * count);
	}

	public void ScoreHoldTickMiss(uint count)
	{
		SubSystem<GameplayMgr>.Instance.AddHoldTickMiss(count);
	}

	public void ScoreHoldTickCombo(uint count)
	{
		GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
		gameplay.AddHoldTickCombo(count);
		ShowCombo(gameplay);
	}

	/// <summary>
	/// The most points a division table gives.
	/// </summary>
	public static uint MaxPoints(PointDivision[] divisions)
	{
		uint max = 0u;
		if (divisions != null)
		{
			foreach (PointDivision division in divisions)
			{
				max = (uint)Mathf.Max((int)max, division.points);
			}
		}
		return max;
	}

	/// <summary>
	/// The most points among the divisions whose range reaches the value (seconds off the beat, or
	/// distance from the note's centre as a fraction of its size); 0 when none does.
	/// </summary>
	public static uint PointsFor(PointDivision[] divisions, float value)
	{
		uint points = 0u;
		if (divisions != null)
		{
			foreach (PointDivision division in divisions)
			{
				if (value <= division.range)
				{
					points = (uint)Mathf.Max((int)points, division.points);
				}
			}
		}
		return points;
	}

	private void ScoreTapOutsideGoodWindow(float timing, float distance)
	{
		GameplayMgr gameplay = SubSystem<GameplayMgr>.Instance;
		gameplay.AddTapMiss();
		AddTapPoints(gameplay, timing, distance);
	}

	private void AddTapPoints(GameplayMgr gameplay, float timing, float distance)
	{
		gameplay.AddTapTimingPoints(PointsFor(gameplay.TapTimingPoints, Mathf.Abs(timing)), MaxPoints(gameplay.TapTimingPoints));
		gameplay.AddTapPositionPoints(distance, PointsFor(gameplay.TapPositionPoints, distance), MaxPoints(gameplay.TapPositionPoints));
	}

	private void ShowCombo(GameplayMgr gameplay)
	{
		if (ComboIndicator != null && gameplay.RunningCombo > 0)
		{
			ComboIndicator.Show(gameplay.RunningCombo);
		}
	}

	#endregion

	#region Touches

	void Awake()
	{
		_cachedTransform = transform;
	}

	void OnEnable()
	{
		_touchManager = TouchManager.Instance;
		_touchManager.TouchesBegan += OnTouchesBegan;
		_touchManager.TouchesMoved += OnTouchesMoved;
		_touchManager.TouchesEnded += OnTouchesEnded;
	}

	void OnDisable()
	{
		if (_touchManager != null)
		{
			_touchManager.TouchesBegan -= OnTouchesBegan;
			_touchManager.TouchesMoved -= OnTouchesMoved;
			_touchManager.TouchesEnded -= OnTouchesEnded;
			_touchManager = null;
		}
		_touchedTaps.Clear();
	}

	/// <summary>
	/// A finger that stays down keeps holding its tap: a tap counts as held only for a moment after
	/// each touch event, so the held fingers are passed on again every frame.
	/// </summary>
	void LateUpdate()
	{
		if (_touchManager != TouchManager.Instance)
		{
			OnDisable();
			OnEnable();
		}

		foreach (TouchPoint touch in _touchManager.ActiveTouches)
		{
			HoldTap(touch);
		}
	}

	private void OnTouchesBegan(object sender, TouchEventArgs e)
	{
		foreach (TouchPoint touch in e.Touches)
		{
			Tap tap;
			Vector2 offset;
			if (FindTapUnder(touch.Position, out tap, out offset))
			{
				_touchedTaps[touch.Id] = tap;
				tap.OnTouchPressed(offset);
			}
		}
	}

	private void OnTouchesMoved(object sender, TouchEventArgs e)
	{
		foreach (TouchPoint touch in e.Touches)
		{
			HoldTap(touch);
		}
	}

	private void OnTouchesEnded(object sender, TouchEventArgs e)
	{
		foreach (TouchPoint touch in e.Touches)
		{
			Tap tap;
			if (_touchedTaps.TryGetValue(touch.Id, out tap))
			{
				_touchedTaps.Remove(touch.Id);
				if (IsLive(tap))
				{
					tap.OnTouchReleased();
				}
			}
		}
	}

	private void HoldTap(TouchPoint touch)
	{
		Tap tap;
		if (!_touchedTaps.TryGetValue(touch.Id, out tap))
		{
			return;
		}

		Vector2 offset;
		if (IsLive(tap) && !tap.IsComplete && OffsetFromNote(tap.Parent, touch.Position, out offset))
		{
			tap.OnTouchChanged(offset);
		}
		else
		{
			_touchedTaps.Remove(touch.Id);
		}
	}

	private static bool IsLive(Tap tap)
	{
		return tap != null && tap.gameObject.activeInHierarchy && tap.Parent != null;
	}

	/// <summary>
	/// The first unfinished tap, by hit beat, of the notes whose circle the screen point falls in,
	/// and the point's offset from that note's centre in local units.
	/// </summary>
	private bool FindTapUnder(Vector2 screenPosition, out Tap found, out Vector2 foundOffset)
	{
		found = null;
		foundOffset = Vector2.zero;
		float foundDistance = float.MaxValue;

		for (int i = 0; i < _cachedTransform.childCount; i++)
		{
			Note note = _cachedTransform.GetChild(i).GetComponent<Note>();
			if (note == null || !note.gameObject.activeInHierarchy || note.IsDead || note.TappedOut || note.Limit || note.Scale <= float.Epsilon)
			{
				continue;
			}

			Vector2 offset;
			if (!OffsetFromNote(note, screenPosition, out offset))
			{
				continue;
			}

			float distance = offset.magnitude / note.Scale;
			if (distance > 1.0f)
			{
				continue;
			}

			foreach (Tap tap in note.GetComponentsInChildren<Tap>())
			{
				if (tap.Parent != note || tap.IsComplete)
				{
					continue;
				}

				if (found == null || tap.HitBeat < found.HitBeat || (Mathf.Approximately(tap.HitBeat, found.HitBeat) && distance < foundDistance))
				{
					found = tap;
					foundOffset = offset;
					foundDistance = distance;
				}
			}
		}

		return found != null;
	}

	/// <summary>
	/// The screen point's offset from the note's centre, in local units, as seen through the
	/// gameplay camera (or the main camera; with none, world x and y are screen pixels).
	/// </summary>
	private bool OffsetFromNote(Note note, Vector2 screenPosition, out Vector2 offset)
	{
		offset = Vector2.zero;
		Vector3 localCentre = note.CachedTransform.localPosition;
		Vector3 centre = _cachedTransform.TransformPoint(localCentre);
		Vector3 edge = _cachedTransform.TransformPoint(localCentre + new Vector3(note.Scale, 0.0f, 0.0f));

		Camera camera = GameplayCamera.ActiveCamera != null ? GameplayCamera.ActiveCamera : Camera.main;
		if (camera != null)
		{
			centre = camera.WorldToScreenPoint(centre);
			edge = camera.WorldToScreenPoint(edge);
		}

		float radius = new Vector2(edge.x - centre.x, edge.y - centre.y).magnitude;
		if (radius <= float.Epsilon)
		{
			return false;
		}

		offset = new Vector2(screenPosition.x - centre.x, screenPosition.y - centre.y) * (note.Scale / radius);
		return true;
	}

	#endregion
}
