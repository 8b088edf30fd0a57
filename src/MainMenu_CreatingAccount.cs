/// <summary>
/// Registers the account entered in MainMenu_NewAccount. Once it exists the login form opens with
/// its e-mail; a failure returns to the form.
/// </summary>
public class MainMenu_CreatingAccount : Common_CreatingAccountBase<MainMenu_CreatingAccount>
{
	protected override void OnRegisterSucceeded(bool fromCache)
	{
		base.OnRegisterSucceeded(fromCache);
		this.StateMachine.GotoState(State<MainMenu_Login>.Instance);
	}

	protected override void OnRegisterFailed(int errorCode, string reasonKey, bool fromCache)
	{
		base.OnRegisterFailed(errorCode, reasonKey, fromCache);
		this.StateMachine.GotoState(State<MainMenu_NewAccount>.Instance);
	}
}
