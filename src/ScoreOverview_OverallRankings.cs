/// <summary>
/// The overall rankings (players by their total ranked score). There is no other board to swap to,
/// so the swap button is hidden; Back returns to the score overview.
/// </summary>
public class ScoreOverview_OverallRankings : Common_ChartRankings<ScoreOverview_OverallRankings>
{
	public Label2 LblWindowTitle;

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		LblWindowTitle = new Label2(() => Localize.GetText("RANKINGS_LBL"));
		BtnSwapLeaderboards.Hidden = true;
	}

	public override void EnterState(StateBase priorState)
	{
		SubSystem<HighScoreMgr>.Instance.SetupHighScores(SubSystem<HighScoreMgr>.Instance.CurrentChart);

		base.EnterState(priorState);
	}

	protected override HighScoreLists TypeOfLeaderboards()
	{
		return HighScoreLists.Overall;
	}

	protected override string GetSwapLeaderboardLabel()
	{
		return string.Empty;
	}

	protected override void OnSwapLeaderboardsPressed(Btn button)
	{
	}

	protected override void OnBackPressed()
	{
		SubSystem<AudioMgr>.Instance.SFX.Back.Play();
		StateMachine.GotoState(State<ScoreOverview>.Instance);
	}
}
