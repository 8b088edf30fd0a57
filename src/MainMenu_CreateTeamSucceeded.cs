/// <summary>
/// Tells the user that the team was created; OK closes the team panel.
/// </summary>
public class MainMenu_CreateTeamSucceeded : Common_ErrorBase<MainMenu_CreateTeamSucceeded>
{
	public override void EnterState(StateBase priorState)
	{
		Configure("CREATE_TEAM_SUCCEEDED_TITLE", "CREATE_TEAM_SUCCEEDED_MSG");
		base.EnterState(priorState);
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<MainMenu_AddFriendInactive>.Instance);
	}
}
