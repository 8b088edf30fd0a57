public class AccountSettings_AcceptTermsOfServiceFailed : Common_AcceptTermsOfServiceFailed<AccountSettings_AcceptTermsOfServiceFailed>
{
	protected override void OnEnter()
	{
		base.OnEnter();
		// The player is signed out first, then the choice is logged and play continues in the
		// guest state.
		SubSystem<UserAccountMgr>.V.LogoutRequest.Execute();
		SubSystem<AnalyticsMgr>.V.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_AcceptTermsOfServiceFailed").SetEventAction("PlayAsGuest"));
		Machine.GotoState(State<AccountSettings_Guest>.Instance);
	}

	protected override void OnRetryClicked(Btn btn)
	{
		SubSystem<AnalyticsMgr>.V.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_AcceptTermsOfServiceFailed").SetEventAction("Retry"));
		// Retry restarts from the terms check rather than repeating the acceptance step directly.
		Machine.GotoState(State<AccountSettings_CheckTermsOfService>.Instance);
	}
}
