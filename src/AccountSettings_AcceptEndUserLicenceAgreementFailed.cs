/// <summary>
/// Handles the licence failure screen: OK runs the base handling, logs the user out and makes
/// account settings inactive, while Retry moves to the licence check failure state.
/// </summary>
public class AccountSettings_AcceptEndUserLicenceAgreementFailed : Common_AcceptEndUserLicenceAgreementFailed<AccountSettings_AcceptEndUserLicenceAgreementFailed>
{
	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}

	protected override void OnRetryPressed(Btn btn)
	{
		StateMachine.GotoState(State<AccountSettings_CheckEndUserLicenceAgreementFailed>.Instance);
	}
}
