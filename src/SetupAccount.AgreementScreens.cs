using UnityEngine;

/// <summary>
/// Setup flow counterpart of the account settings EULA screen. It branches the same way but uses
/// its own analytics category and SetupAccount states.
/// </summary>
public class SetupAccount_ShowEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<SetupAccount_ShowEndUserLicenceAgreement> {

	protected override void OnAccepted () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("SetupAccount_ShowEndUserLicenceAgreement").SetEventAction("Accept"));
		if (SubSystem<UserAccountMgr>.Instance.IsGuest) {
			StateMachine.GotoState<SetupAccount_CreatingAccount>();
		}
		else {
			StateMachine.GotoState<SetupAccount_AcceptEndUserLicenceAgreement>();
		}
	}
	
	protected override void OnDeclined () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("SetupAccount_ShowEndUserLicenceAgreement").SetEventAction("Decline"));
		StateMachine.GotoState<SetupAccount_PromptDeclineEndUserLicenceAgreement>();
	}
}

public class SetupAccount_ShowTermsOfService : Common_ShowTermsOfService<SetupAccount_ShowTermsOfService> {
	
	protected override void OnAccepted () { // accept
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("SetupAccount_ShowTermsOfService").SetEventAction("Accept"));
		// After accepting the terms, guests go on to the EULA check and other users go to the
		// acceptance state.
		if (SubSystem<UserAccountMgr>.Instance.IsGuest) {
			StateMachine.GotoState<SetupAccount_CheckEndUserLicenceAgreement>();
		}
		else {
			StateMachine.GotoState<SetupAccount_AcceptTermsOfService>();
		}
	}
	
	protected override void OnDeclined () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("SetupAccount_ShowTermsOfService").SetEventAction("Decline"));
		StateMachine.GotoState<SetupAccount_PromptDeclineTermsOfService>();
	}
}
