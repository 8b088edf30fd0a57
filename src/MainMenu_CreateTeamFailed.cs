/// <summary>
/// Shows why the team could not be created; OK returns to the team form.
/// </summary>
public class MainMenu_CreateTeamFailed : Common_ErrorBase<MainMenu_CreateTeamFailed>
{
	public void Configure(string reasonKey)
	{
		base.Configure("CREATE_TEAM_FAILED_TITLE", reasonKey);
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<MainMenu_CreateTeam>.Instance);
	}
}
