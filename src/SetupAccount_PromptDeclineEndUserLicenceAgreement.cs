/// <summary>
/// Confirms declining the licence agreement. Yes signs out and returns to the setup options; No
/// shows the agreement again.
/// </summary>
public class SetupAccount_PromptDeclineEndUserLicenceAgreement : Common_PromptDeclineAgreement<SetupAccount_PromptDeclineEndUserLicenceAgreement>
{
	protected override void OnBtnYesClick(Btn btn)
	{
		SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
		StateMachine.GotoState(State<SetupAccount_Options>.Instance);
	}

	protected override void OnNoPressed(Btn btn)
	{
		StateMachine.GotoState(State<SetupAccount_ShowEndUserLicenceAgreement>.Instance);
	}
}
