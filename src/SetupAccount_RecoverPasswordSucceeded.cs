/// <summary>
/// Tells the user that a new password was sent to the saved e-mail address; OK returns to login.
/// </summary>
public class SetupAccount_RecoverPasswordSucceeded : Common_ErrorBase<SetupAccount_RecoverPasswordSucceeded>
{
	protected override string GetTitleText()
	{
		return Localize.GetText("ACCOUNT_RECOVER_TITLE");
	}

	protected override string GetMessageText()
	{
		return Localize.GetText("RECOVER_PASSWORD_SENT_EMAIL").Replace("{33}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true));
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<SetupAccount_Login>.Instance);
	}
}
