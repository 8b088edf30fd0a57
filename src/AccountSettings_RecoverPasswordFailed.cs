/// <summary>
/// Shows why a password could not be recovered; OK returns to the recover form.
/// </summary>
public class AccountSettings_RecoverPasswordFailed : Common_ErrorBase<AccountSettings_RecoverPasswordFailed>
{
	protected string email = string.Empty;

	public new void Configure(string reasonKey, string email)
	{
		this.email = email;
		base.Configure("ACCOUNT_RECOVER_TITLE", reasonKey);
	}

	protected override string GetMessageText()
	{
		return base.GetMessageText().Replace("{33}", this.email);
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<AccountSettings_RecoverPassword>.Instance);
	}
}
