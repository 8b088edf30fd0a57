/// <summary>
/// The player's score overview; Rankings opens the overall rankings and Back returns to the main
/// menu.
/// </summary>
public class ScoreOverview : Common_Back<ScoreOverview>
{
	public Label2 LblWindowTitle;
	public Btn BtnRankings;

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		LblWindowTitle = new Label2(() => Localize.GetText("SCORES_BTN"));
		BtnRankings = new Btn(new Label2(() => Localize.GetText("RANKINGS_LBL")), OnRankingsPressed);
	}

	public override void EnterState(StateBase priorState)
	{
		BtnRankings.Enabled = true;
		BtnBack.Enabled = true;

		base.EnterState(priorState);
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
