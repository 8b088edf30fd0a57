using System.Collections.Generic;

/// <summary>
/// The player's score overview: the charts played, with their best points (View shows a chart's best
/// score in Results, which returns here); Rankings opens the overall rankings and Back returns to the
/// main menu.
/// </summary>
public class ScoreOverview : Common_Back<ScoreOverview>
{
	public Label2 LblWindowTitle;
	public Btn BtnRankings;
	public ItemList<Chart, LstChartScoresItm> LstChartScores;

	List<Chart> m_PlayedCharts = new List<Chart>();

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		LblWindowTitle = new Label2(() => Localize.GetText("SCORES_BTN"));
		BtnRankings = new Btn(new Label2(() => Localize.GetText("RANKINGS_LBL")), OnRankingsPressed);
		LstChartScores = new ItemList<Chart, LstChartScoresItm>(() => m_PlayedCharts, null);
	}

	public override void EnterState(StateBase priorState)
	{
		BtnRankings.Enabled = true;
		BtnBack.Enabled = true;

		base.EnterState(priorState);

		StartCoroutine(SubSystem<UserAccountMgr>.Instance.CalcScoreOverview(data =>
		{
			m_PlayedCharts = data.playedCharts;
			LstChartScores.Rebuild();
		}));
	}

	/// <summary>Shows the chart's best score in Results.</summary>
	public void View(Chart chart)
	{
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
		State<Results>.Instance.Configure(chart);
		StateMachine.GotoState(State<Results>.Instance);
	}

	void OnRankingsPressed(Btn btn)
	{
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
		BtnRankings.Enabled = false;
		StateMachine.GotoState(State<ScoreOverview_OverallRankings>.Instance);
	}

	protected override void OnBackPressed()
	{
		SubSystem<AudioMgr>.Instance.SFX.Back.Play();
		BtnBack.Enabled = false;
		StateMachine.GotoState(State<MainMenu>.Instance);
	}
}
