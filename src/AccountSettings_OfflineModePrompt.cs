/// <summary>
/// Tells the user that the game runs in offline mode because the server could not be reached.
/// </summary>
public class AccountSettings_OfflineModePrompt : Common_ErrorBase<AccountSettings_OfflineModePrompt>
{
	public override void EnterState(StateBase priorState)
	{
		Configure("CONNECTION_ERROR_TITLE", "CONNECTION_ERROR_MSG");
		base.EnterState(priorState);
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}
}
