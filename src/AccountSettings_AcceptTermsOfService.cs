/*
 * Terms-acceptance step of the account flow that logs an analytics event on entry and on each
 * outcome. Success moves on to the licence-agreement check; failure passes the error message to
 * the failure state and then switches to it.
 */
using UnityEngine;

public class AccountSettings_AcceptTermsOfService : Common_AcceptTermsOfService<AccountSettings_AcceptTermsOfService>
{
	public override void EnterState(StateBase priorState) 
	{
		base.EnterState(priorState);

		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_AcceptTermsOfService").SetEventAction("Request"));
	}

	protected override void OnTermsRequestSucceeded()
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_AcceptTermsOfService").SetEventAction("RequestSucceeded"));

		StateMachine.GotoState(State<AccountSettings_CheckEndUserLicenceAgreement>.Instance);
	}

	protected override void OnTermsRequestFailed(string errorMessage)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_AcceptTermsOfService").SetEventAction("RequestFailed").SetEventLabel(errorMessage).SetEventValue(0));

		// Configured first so the failure state already has the message when it is entered.
		State<AccountSettings_AcceptTermsOfServiceFailed>.Instance.Configure(errorMessage);
		StateMachine.GotoState(State<AccountSettings_AcceptTermsOfServiceFailed>.Instance);
	}
}
