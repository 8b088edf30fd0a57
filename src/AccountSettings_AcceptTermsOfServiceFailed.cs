/// <summary>
/// Handles the terms-of-service failure screen: OK logs the user out and continues as a guest,
/// while Retry checks the terms again. Both choices log an analytics event with the same category
/// and their own action.
/// </summary>
public class AccountSettings_AcceptTermsOfServiceFailed : Common_AcceptTermsOfServiceFailed<AccountSettings_AcceptTermsOfServiceFailed>
{
	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_AcceptTermsOfServiceFailed").SetEventAction("PlayAsGuest"));
		StateMachine.GotoState(State<AccountSettings_Guest>.Instance);
	}

	protected override void OnRetryPressed(Btn btn)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_AcceptTermsOfServiceFailed").SetEventAction("Retry"));
		StateMachine.GotoState(State<AccountSettings_CheckTermsOfService>.Instance);
	}
}
