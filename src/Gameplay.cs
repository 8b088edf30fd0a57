/*
 * Runs the play screen: entering it sets a landscape orientation, triggers ads and analytics,
 * starts GameplayMgr and clears the pause and end flags. Each Update eases the shown score toward
 * the real score and ends play once song time has gone above zero and then fallen back to zero or
 * below. Restart and ManualEnd act only while paused, and each raises its listener delegates
 * before moving to another state. Labels and buttons are built once in Init as closures that
 * re-read GameplayMgr on every call. Leaving the state restores auto-rotation, ends the
 * GameplayMgr session and unloads background effects unless the next state is Gameplay again.
 */
using UnityEngine;
using System;

/// <summary>
/// Responsible for gameplay flow, pause controls, score display and device orientation
/// </summary>
public class Gameplay : State<Gameplay> {
	
	#region Delegates
	public delegate void LoadedEvent();
	public delegate void FailedEvent();
	public delegate void EndedEvent();
	public delegate void PausedEvent();
	public delegate void UnpausedEvent();
	public delegate void RestartEvent();
	#endregion

	#region Local cache variables
	/// <summary>
	/// Init replaces each of these with a closure-backed Label2, so any value assigned earlier is
	/// lost.
	/// </summary>
	public Label2 LblDifficulty,
		LblLevel,
		LblSecondsTimer,
		LblPoints,
		LblSongArtist,
		LblSongTitle,
		LblPauseMenuTitle;

	public Btn BtnPause,
		BtnUnpause,
		BtnRestart,
		BtnEnd;

	/// <summary>
	/// Toggle for "No Fail" debug
	/// </summary>
	public Toggle TglDebugNoFail;

	/// <summary>
	/// Toggle for "Auto Play" debug
	/// </summary>
	public Toggle TglDebugAutoPlay;
	#endregion

	#region Private/Protected variables
	/// <summary>
	/// PointsFmt pads to four digits (42 gives "0042"); PointsAnimatedFmt adds group separators
	/// (12345 gives "12,345" under an English culture).
	/// </summary>
	static string PointsFmt = "{0:D4}",
		PointsAnimatedFmt = "{0:n0}",
		LocPauseMenuTitle = "PAUSE_MENU_TITLE",
		LocEasy = "DIFFICULTY_EASY",
		LocHard = "DIFFICULTY_HARD",
		LocMaster = "DIFFICULTY_MASTER",
		LocWild = "DIFFICULTY_WILD",
		LocPauseButton = "PAUSE_BTN";

	/// <summary>
	/// Indexed by whole seconds so the timer label can reuse a fixed string each frame; it covers 0
	/// to 99 only.
	/// </summary>
	static string[] TimerFmts = new string[] { "00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "21", "22", "23", "24", "25", "26", "27", "28", "29", "30", "31", "32", "33", "34", "35", "36", "37", "38", "39", "40", "41", "42", "43", "44", "45", "46", "47", "48", "49", "50", "51", "52", "53", "54", "55", "56", "57", "58", "59", "60", "61", "62", "63", "64", "65", "66", "67", "68", "69", "70", "71", "72", "73", "74", "75", "76", "77", "78", "79", "80", "81", "82", "83", "84", "85", "86", "87", "88", "89", "90", "91", "92", "93", "94", "95", "96", "97", "98", "99"

	};

	/// <summary>
	/// Passed to GameplayMgr.End in ExitState and then cleared, so it tells that call whether
	/// ManualEnd caused the exit.
	/// </summary>
	protected bool IsManuallyEnded;
	protected bool HasEnded;
	/// <summary>
	/// Latched true by Update once SongTime is positive; the end check in Update ignores zero song
	/// time until then.
	/// </summary>
	protected bool HasTimerStarted;
	/// <summary>
	/// Eased copy of the score; only the text cached from it is shown.
	/// </summary>
	protected float DisplayedPoints;
	private string pointsText;
	/// <summary>
	/// Starts true, so Pause does nothing and Restart, ManualEnd and Unpause can act until
	/// EnterState clears it.
	/// </summary>
	public bool IsPaused = true;
	#endregion

	#region Delegate instances
	/// <summary>
	/// Called directly after a null check; assigning with = replaces any listener already set.
	/// </summary>
	public FailedEvent OnFailed;
	public EndedEvent OnEnded;
	public PausedEvent OnPaused;
	public UnpausedEvent OnUnpaused;
	public RestartEvent OnRestarted;
	#endregion

	#region API
	public float ElapsedSeconds {
		get {
			return SubSystem<GameplayMgr>.Instance.SongTime;
		}
	}

	public uint Points {
		get {
			return SubSystem<GameplayMgr>.Instance.CurrentScore.points;
		}
	}

	public float DefaultScale {
		get {
			return 0.5f;
		}
	}
	
	public Song.Difficulty Difficulty {
		get {
			return SubSystem<GameplayMgr>.Instance.CurrentChart.SelectedDifficulty;
		}
	}
	
	public string SongTitle {
		get {
			return SubSystem<GameplayMgr>.Instance.CurrentSong.Title2;
		}
	}
	
	public string SongAlbum {
		get {
			return SubSystem<GameplayMgr>.Instance.CurrentSong.SubTitle;
		}
	}
	
	public float SongDuration {
		get {
			return SubSystem<GameplayMgr>.Instance.PlaybackPosition;
		}
	}
	#endregion

	#region Overrides
	/// <summary>
	/// The label closures check CurrentSong and CurrentChart for null, so they return empty text
	/// while no song or chart is set.
	/// </summary>
	public override void Init(StateMachine sm) {
		base.Init(sm);
		LblPauseMenuTitle = new Label2(delegate () {
			return Localize.GetText(LocPauseMenuTitle);
		});

		LblSongTitle = new Label2(delegate () {
			return SubSystem<GameplayMgr>.Instance.CurrentSong != null
				? SubSystem<GameplayMgr>.Instance.CurrentSong.Title2
				: string.Empty;
		});

		LblSongArtist = new Label2(delegate () {
			return SubSystem<GameplayMgr>.Instance.CurrentSong != null
				? SubSystem<GameplayMgr>.Instance.CurrentSong.Artist2
				: string.Empty;
		});

		// Each named difficulty maps to its localization key; Custom and any other value give
		// empty text.
		LblDifficulty = new Label2(delegate () {
			if(SubSystem<GameplayMgr>.Instance.CurrentChart != null) {
				switch(SubSystem<GameplayMgr>.Instance.CurrentChart.SelectedDifficulty) {
					case Song.Difficulty.Easy:
						return Localize.GetText(LocEasy);
					case Song.Difficulty.Hard:
						return Localize.GetText(LocHard);
					case Song.Difficulty.Master:
						return Localize.GetText(LocMaster);
					case Song.Difficulty.Wild:
						return Localize.GetText(LocWild);
					case Song.Difficulty.Custom:
					default:
						return string.Empty;
				}
			}
			return string.Empty;
		});

		// Shows the chart's ClearCount as text, for example 3 becomes "3".
		LblLevel = new Label2(delegate () {
			return SubSystem<GameplayMgr>.Instance.CurrentChart != null
				? "" + SubSystem<GameplayMgr>.Instance.CurrentChart.ClearCount
				: string.Empty;
		});

		// Returns the string Update formats once per frame, so drawing the label does no
		// formatting.
		LblPoints = new Label2(delegate () {
			return pointsText;
		});

		LblSecondsTimer = new Label2(delegate () {
			// Floors song time: 12.7 gives 12 and the label "12"; -0.5 floors to -1 and 100.0
			// gives 100, and both return null.
			var secs = Mathf.FloorToInt(SubSystem<GameplayMgr>.Instance.SongTime);
			if(secs >= 0 && secs < 100) {
				return TimerFmts[secs];
			}
			return null;
		});

		BtnPause = new Btn(new Label2(
			delegate() {
				return Localize.GetText(LocPauseButton);
			}),
			delegate(Btn b) {
				Pause();
			});

		BtnUnpause = new Btn(new Label2(
			delegate() {
				return Localize.GetText("UNPAUSE_BTN");
			}),
			delegate(Btn b) {
				Unpause();
			});

		BtnRestart = new Btn(new Label2(
			delegate() {
				return Localize.GetText("RESTART_BTN");
			}),
			delegate(Btn b) {
				Restart();
			});

		BtnEnd = new Btn(new Label2(
			delegate() {
				return Localize.GetText("END_BTN");
			}),
			delegate(Btn b) {
				ManualEnd();
			});

		// Reads and writes GamePlayspace.AutoPlay directly; the setter delegate hands back the
		// value it assigned.
		TglDebugAutoPlay = new Toggle(new Label2(
			delegate() {
				return Localize.GetText("AUTO_PLAY_TGL");
			}),
			delegate() {
				return SubSystem<GameplayMgr>.Instance.GamePlayspace.AutoPlay;
			},
			delegate(bool selected) {
				return SubSystem<GameplayMgr>.Instance.GamePlayspace.AutoPlay = selected;
			});
	}

	/// <summary>
	/// The analytics call reads CurrentSong and CurrentChart, so both must be set before this state
	/// is entered.
	/// </summary>
	public override void EnterState(StateBase priorState) {
		base.EnterState(priorState);

		ApplyScreenOrientation();

		SubSystem<AdsMgr>.Instance.TriggerAds("Gameplay.EnterState", true, false);

		SubSystem<AnalyticsMgr>.Instance.LogEvent("StartGameplay", SubSystem<GameplayMgr>.Instance.CurrentSong.FileName,
			SubSystem<GameplayMgr>.Instance.CurrentChart.SelectedDifficulty.ToString(), (long)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedLevel);

		// Resetting here makes the score text count up from zero for each new play.
		DisplayedPoints = 0f;

        SubSystem<GameplayMgr>.Instance.Begin();

		// This is the only place the tutorial flag is set true; ExitState clears it, and
		// GotoResultsOrMenu reads it.
		if(SubSystem<GameplayMgr>.Instance.CurrentSong.ContentType2 == Song.ContentType.Tutorial) {
			SubSystem<GameplayMgr>.Instance.TutorialSystem = true;
		}

		HasEnded = false;
		IsPaused = false;
		// Cleared so Update cannot end the play until SongTime has gone above zero
		// again.
		HasTimerStarted = false;
    }

	/// <summary>
	/// Runs for every exit, including a Restart, so each play's GameplayMgr session is ended once.
	/// </summary>
	public override void ExitState(StateBase nextState) {
		LockOrientation();
		
		SubSystem<GameplayMgr>.Instance.End(IsManuallyEnded);
		SubSystem<GameplayMgr>.Instance.TutorialSystem = false;

		IsManuallyEnded = false;
		IsPaused = true;

		// Background effects stay loaded only when the next state is Gameplay itself.
		if(nextState != State<Gameplay>.Instance) {
			if(SubSystem<BackgroundEffectMgr>.Instance.IsLoaded) {
				SubSystem<BackgroundEffectMgr>.Instance.Unload();
			}
		}
        
        base.ExitState(nextState);
	}

	public void Configure(Chart chart) {
	}

	#region Gamemplay Controls -- Pause/Unpause, Restart
	/// <summary>
	/// Repeats Restart's own pause check.
	/// </summary>
	public void ChooseRestart() {
		if(IsPaused) {
			Restart();
		}
	}
	/// <summary>
	/// Fires OnUnpaused and then OnRestarted before moving to PlaySong, so listeners run while this
	/// state is still current.
	/// </summary>
	public void Restart() {
		if(IsPaused) {
			SubSystem<AnalyticsMgr>.Instance.LogEvent("UserRestartMidGameplay", 
				SubSystem<GameplayMgr>.Instance.CurrentSong.FileName,
				SubSystem<GameplayMgr>.Instance.CurrentChart.SelectedDifficulty.ToString(),
				(long)Mathf.FloorToInt(SubSystem<GameplayMgr>.Instance.SongTime));
			SubSystem<AwardsMgr>.Instance.CheckAwards(AwardCheckTriggers.OnRestartGameplay);

			if(OnUnpaused != null) {
			    OnUnpaused();
			}
		    // Marked as ended before listeners run and the state changes, so Update
		    // cannot call End during the restart.
		    HasEnded = true;
		    if(OnRestarted != null) {
		        OnRestarted();
		    }
			GotoPlaySong();
			// The confirmation sound plays only after the state change has been requested.
			bool sfxPlayed = SubSystem<AudioMgr>.Instance.SFX.Yes.Play(null);
		}
	}

	protected virtual void GotoPlaySong() {
		StateMachine.GotoState(State<PlaySong>.Instance);
	}

	/// <summary>
	/// IsPaused is set before GameplayMgr pauses, and the screen is allowed to rotate freely while
	/// the game is paused.
	/// </summary>
	public void Pause() {
		if(!IsPaused) {
			SubSystem<AnalyticsMgr>.Instance.LogEvent("UserPauseMidGameplay", 
				SubSystem<GameplayMgr>.Instance.CurrentSong.FileName,
				SubSystem<GameplayMgr>.Instance.CurrentChart.SelectedDifficulty.ToString(),
				(long)Mathf.FloorToInt(SubSystem<GameplayMgr>.Instance.SongTime));
			
			IsPaused = true;

			var ads = SubSystem<AdsMgr>.Instance.TriggerAds("Gameplay.Pause", true, false);

			bool sfxPlayed = SubSystem<AudioMgr>.Instance.SFX.Pause.Play(null);
			SubSystem<GameplayMgr>.Instance.Pause();

			LockOrientation();

			if(OnPaused != null) {
				OnPaused();
			}
		}
	}

	/// <summary>
	/// Works as the reverse of Pause: clears the flag, resumes GameplayMgr and then locks the
	/// screen to landscape again.
	/// </summary>
	public void Unpause() {
		if(IsPaused) {
			IsPaused = false;

			var ads = SubSystem<AdsMgr>.Instance.TriggerAds("Gameplay.Unpause", true, false);

			SubSystem<GameplayMgr>.Instance.Resume();
			bool sfxPlayed = SubSystem<AudioMgr>.Instance.SFX.Unpause.Play(null);

			ApplyScreenOrientation();

			if(OnUnpaused != null) {
				OnUnpaused();
			}
		}
	}

	public void ChooseTogglePause() {
		if(!IsPaused) {
			Pause();
		} else {
			Unpause();
		}
	}

	/// <summary>
	/// IsManuallyEnded is set before End so that ExitState passes true to GameplayMgr.End; IsPaused
	/// is cleared and OnUnpaused fired so listeners leave the paused view.
	/// </summary>
	public void ManualEnd() {
		if(IsPaused) {
			SubSystem<AnalyticsMgr>.Instance.LogEvent("UserEndMidGameplay", 
				SubSystem<GameplayMgr>.Instance.CurrentSong.FileName,
				SubSystem<GameplayMgr>.Instance.CurrentChart.SelectedDifficulty.ToString(),
				(long)Mathf.FloorToInt(SubSystem<GameplayMgr>.Instance.SongTime));
			IsManuallyEnded = true;
			IsPaused = false;
			if(OnUnpaused != null) {
			    OnUnpaused();
			}
			End();
			
			bool sfxPlayed = SubSystem<AudioMgr>.Instance.SFX.Fail.Play(null);
			bool achievementChecked = SubSystem<AwardsMgr>.Instance.CheckAwards(AwardCheckTriggers.OnForceEndGameplay);
		}
	}

	/// <summary>
	/// Has no pause guard; it is reached from ManualEnd and from the song-time check in Update.
	/// </summary>
	public void End() {
		// Setting this stops Update from calling End a second time.
		HasEnded = true;
        if(OnEnded != null) {
		    OnEnded();
		}
        GotoResultsOrMenu();
	}

	/// <summary>
	/// A tutorial play returns to MainMenu; any other play goes to Results.
	/// </summary>
	protected virtual void GotoResultsOrMenu() {
		if(SubSystem<GameplayMgr>.Instance.TutorialSystem) {
			StateMachine.GotoState(State<MainMenu>.Instance);
		} else {
			StateMachine.GotoState(State<Results>.Instance);
		}
	}
	#endregion

	/// <summary>
	/// Lerp with t = deltaTime*5 closes a fixed share of the gap: at 60 fps t is about 0.083, so
	/// going from 0 toward 1000 the first frame shows about 84. Ceil lets the text reach the target
	/// even though Lerp alone would stay just under it, for example 999.3 shows as 1,000.
	/// </summary>
	protected override void Update() {
		base.Update();
		DisplayedPoints = Mathf.Lerp(DisplayedPoints, (float)SubSystem<GameplayMgr>.Instance.CurrentScore.points, Time.deltaTime * 5f);
		pointsText = string.Format(PointsAnimatedFmt, Mathf.Ceil(DisplayedPoints));
		if(SubSystem<GameplayMgr>.Instance.SongTime > 0f) {
			HasTimerStarted = true;
		}

		// End fires only when play is unpaused, has not already ended and has started, and song
		// time has fallen back to zero or below.
		if(!IsPaused && !HasEnded && HasTimerStarted) {
			if(SubSystem<GameplayMgr>.Instance.SongTime <= 0f) {
				End();
			}
		}
	}
	#endregion

	#region Handlers
	protected void ApplyScreenOrientation() {
		// keep play in the landscape orientation the device is held in
		switch(Input.deviceOrientation) {
			case DeviceOrientation.LandscapeLeft:
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				break;
			case DeviceOrientation.LandscapeRight:
				Screen.orientation = ScreenOrientation.LandscapeRight;
				break;
			default:
				// otherwise fall back to the last known landscape orientation
				Screen.orientation = SubSystem<GameplayMgr>.Instance.LastKnownLandscapeOrientation;
				break;
		}
	}
	
	/// <summary>
	/// Sets AutoRotation, which lets the screen follow the device; it is used while paused and when
	/// leaving the state.
	/// </summary>
	protected void LockOrientation() {
		Screen.orientation = ScreenOrientation.AutoRotation;
	}
	#endregion
}
