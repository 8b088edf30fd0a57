/*
 * Error dialog shown when a flag submission fails. It pairs a fixed title key with a reason key,
 * logs that reason to analytics, and returns account settings to inactive once OK is pressed.
 */
using UnityEngine;

public class AccountSettings_SubmitFlagFailed : Common_ErrorBase<AccountSettings_SubmitFlagFailed> 
{
	public AccountSettings_SubmitFlagFailed()
	{
	}

	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);
		
		SubSystem<AnalyticsMgr>.Instance.LogEvent(
			new EventHitBuilder()
			.SetEventCategory("AccountSettings")
			.SetEventAction("SubmitFlagFailed")
			.SetEventLabel(messageKey)
			.SetEventValue(0)
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
	}

	protected override void ProcessOkPress ()
	{
		base.ProcessOkPress ();

		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}
	
	public void Configure(string reasonKey)
	{
		// The title is fixed, so callers supply only the reason.
		base.Configure("SYNC_PROFILE_FAILED_TITLE", reasonKey);
	}
}
