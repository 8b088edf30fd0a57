/// <summary>
/// Confirms declining the licence agreement. Yes signs out and closes the account settings; No
/// shows the agreement again.
/// </summary>
public class AccountSettings_PromptDeclineEndUserLicenceAgreement : Common_PromptDeclineAgreement<AccountSettings_PromptDeclineEndUserLicenceAgreement>
{
	protected override void OnBtnYesClick(Btn btn)
	{
		SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}

	protected override void OnNoPressed(Btn btn)
	{
		StateMachine.GotoState(State<AccountSettings_ShowEndUserLicenceAgreement>.Instance);
	}
}
