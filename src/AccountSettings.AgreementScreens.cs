using UnityEngine;

/// <summary>
/// Account settings EULA screen. Every choice is logged to analytics before the state changes, so
/// the event is sent even if the next state fails.
/// </summary>
public class AccountSettings_ShowEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowEndUserLicenceAgreement> {
	
	protected override void OnAccepted () { // accept
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowEndUserLicenceAgreement").SetEventAction("Accept"));
		// Guests go on to account creation; other users go to the state that records the
		// acceptance.
		if (SubSystem<UserAccountMgr>.Instance.IsGuest) {
			StateMachine.GotoState<AccountSettings_CreatingAccount>();
		}
		else {
			StateMachine.GotoState<AccountSettings_AcceptEndUserLicenceAgreement>();
		}
	}
	
	protected override void OnDeclined () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowEndUserLicenceAgreement").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineEndUserLicenceAgreement>();
	}
}

/// <summary>
/// Guest variant: shows the guest EULA text and stores the accepted version on the device manager
/// instead of moving to an account step.
/// </summary>
public class AccountSettings_ShowGuestEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowGuestEndUserLicenceAgreement> {
	protected override string GetAgreementFullText() {
		return SubSystem<UserAccountMgr>.Instance.LatestGuestEulaText;
	}
	
	protected override void OnAccepted () { // accept
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestEndUserLicenceAgreement").SetEventAction("Accept"));
		// Stores the version ID shown right now as the accepted one, then leaves the settings
		// flow.
		SubSystem<UserAccountMgr>.Instance.AcceptedGuestEulaVersion = SubSystem<UserAccountMgr>.Instance.LatestGuestEulaVersion;
		StateMachine.GotoState<AccountSettings_Inactive>();
	}
	
	protected override void OnDeclined () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestEndUserLicenceAgreement").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineGuestEndUserLicenceAgreement>();
	}
}

public class AccountSettings_ShowGuestTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowGuestTermsOfService> {
	protected override string GetAgreementFullText() {
		return SubSystem<UserAccountMgr>.Instance.LatestGuestTosText;
	}
	
	protected override void OnAccepted () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestTermsOfService").SetEventAction("Accept"));
		// Records the version of the terms just accepted, then checks the guest EULA.
		SubSystem<UserAccountMgr>.Instance.AcceptedGuestTosVersion = SubSystem<UserAccountMgr>.Instance.LatestGuestTosVersion;
		StateMachine.GotoState<AccountSettings_CheckGuestEndUserLicenceAgreement>();
	}
	
	protected override void OnDeclined () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestTermsOfService").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineGuestTermsOfService>();
	}
}

public class AccountSettings_ShowTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowTermsOfService> {
	
	protected override void OnAccepted () { // accept
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowTermsOfService").SetEventAction("Accept"));
		// Guests must still pass the EULA check. Other users record the terms acceptance first.
		if (SubSystem<UserAccountMgr>.Instance.IsGuest) {
			StateMachine.GotoState<AccountSettings_CheckEndUserLicenceAgreement>();
		}
		else {
			StateMachine.GotoState<AccountSettings_AcceptTermsOfService>();
		}
	}
	
	protected override void OnDeclined () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowTermsOfService").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineTermsOfService>();
	}
}
