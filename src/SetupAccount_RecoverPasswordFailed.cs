/// <summary>
/// Shows why a password could not be recovered; OK returns to the recover form.
/// </summary>
public class SetupAccount_RecoverPasswordFailed : Common_ErrorBase<SetupAccount_RecoverPasswordFailed>
{
	public void Configure(string reasonKey)
	{
		base.Configure("ACCOUNT_RECOVER_TITLE", reasonKey);
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<SetupAccount_RecoverPassword>.Instance);
	}
}
