using UnityEngine;

/// <summary>
/// Details of the song chosen in song selection: the chart GameplayMgr is configured with. Its
/// sub-machine shows the info, options and ranking popups over SongDetails_Base; Play plays the
/// chart and Back returns to song selection.
/// </summary>
public class SongDetails : Common_Back<SongDetails>
{
	#region Fields

	public StateMachine SubSM;

	public Btn BtnPlay;
	public Btn BtnInfo;
	public Btn BtnOptions;
	public Btn BtnRankings;

	#endregion	// Fields



	#region Accessors

	public Song SelectedSong
	{
		get { return SubSystem<GameplayMgr>.Instance.CurrentSong; }
	}

	public Song.Difficulty SelectedSongDifficulty
	{
		get
		{
			Chart chart = SubSystem<GameplayMgr>.Instance.CurrentChart;
			return chart != null ? chart.SelectedDifficulty : SubSystem<UserAccountMgr>.Instance.PreferredDifficulty;
		}
	}

	#endregion	// Accessors



	#region State

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		BtnPlay = new Btn(new Label2(() => Localize.GetText("START_BTN")), OnPlayPressed);
		BtnInfo = new Btn(new Label2(() => Localize.GetText("INFO_BTN")), (Btn btn) => { OpenPopup(State<SongDetails_Info>.Instance); });
		BtnOptions = new Btn(new Label2(() => Localize.GetText("OPTIONS_TITLE")), (Btn btn) => { OpenPopup(State<SongDetails_Options>.Instance); });
		BtnRankings = new Btn(new Label2(() => Localize.GetText("RANKINGS_LBL")), (Btn btn) => { OpenPopup(State<SongDetails_SongGlobalRankings>.Instance); });
	}

	public override void EnterState(StateBase priorState)
	{
		BtnPlay.Enabled = true;
		BtnBack.Enabled = true;

		SubSystem<HighScoreMgr>.Instance.SetupHighScores(SubSystem<GameplayMgr>.Instance.CurrentChart);
		SubSM.GotoState(State<SongDetails_Base>.Instance);

		base.EnterState(priorState);
	}

	public override void ExitState(StateBase nextState)
	{
		SubSM.GotoState(State<SongDetails_Base>.Instance);

		base.ExitState(nextState);
	}

	#endregion	// State



	#region Buttons

	/// <summary>
	/// A popup opens only over SongDetails_Base, so one popup is shown at a time.
	/// </summary>
	void OpenPopup(StateBase popup)
	{
		if (State<SongDetails_Base>.Instance.IsActive)
		{
			SubSM.GotoState(popup);
		}
	}

	void OnPlayPressed(Btn btn)
	{
		if (SubSystem<GameplayMgr>.Instance.CurrentChart == null)
		{
			SubSystem<AudioMgr>.Instance.SFX.Error.Play();
			return;
		}

		SubSystem<AudioMgr>.Instance.SFX.Start.Play();
		BtnPlay.Enabled = false;
		StateMachine.GotoState(State<PlaySong>.Instance);
	}

	protected override void OnBackPressed()
	{
		SubSystem<AudioMgr>.Instance.SFX.Back.Play();
		BtnBack.Enabled = false;
		StateMachine.GotoState(State<SongSelect>.Instance);
	}

	#endregion	// Buttons
}
