using UnityEngine;

/// <summary>
/// Account settings EULA screen. Every choice is logged to analytics before the state changes, so
/// the event is sent even if the next state fails.
/// </summary>
public class AccountSettings_ShowEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowEndUserLicenceAgreement> {
	
	protected override void OnYes () { // accept
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowEndUserLicenceAgreement").SetEventAction("Accept"));
		// Guests go on to account creation; other users go to the state that records the
		// acceptance.
		if (SubSystem<UserAccountMgr>.Instance.isGuest) {
			StateMachine.GotoState<AccountSettings_CreatingAccount>();
		}
		else {
			StateMachine.GotoState<AccountSettings_AcceptEndUserLicenceAgreement>();
		}
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowEndUserLicenceAgreement").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineEndUserLicenceAgreement>();
	}
}

/// <summary>
/// Guest variant: shows the guest EULA text and stores the accepted version on the device manager
/// instead of moving to an account step.
/// </summary>
public class AccountSettings_ShowGuestEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowGuestEndUserLicenceAgreement> {
	protected override string OnGetText() {
		return SubSystem<UserAccountMgr>.Instance.guestEndUserLicenceAgreementText;
	}
	
	protected override void OnYes () { // accept
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestEndUserLicenceAgreement").SetEventAction("Accept"));
		// Stores the version ID shown right now as the accepted one, then leaves the settings
		// flow.
		SubSystem<UserAccountMgr>.Instance.chosenGuestEndUserLicenceAgreementVersionID = SubSystem<UserAccountMgr>.Instance.currentGuestEndUserLicenceAgreementVersionID;
		StateMachine.GotoState<AccountSettings_Inactive>();
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestEndUserLicenceAgreement").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineGuestEndUserLicenceAgreement>();
	}
}

public class AccountSettings_ShowGuestTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowGuestTermsOfService> {
	protected override string OnGetText() {
		return SubSystem<UserAccountMgr>.Instance.guestTermsOfServiceText;
	}
	
	protected override void OnYes () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestTermsOfService").SetEventAction("Accept"));
		// Records the hash of the terms just accepted. The next state is the SetupAccount EULA
		// check, not an AccountSettings state.
		SubSystem<UserAccountMgr>.Instance.chosenGuestTermsOfServiceHash = SubSystem<UserAccountMgr>.Instance.currentGuestTermsOfServiceHash;
		StateMachine.GotoState<SetupAccount_CheckEndUserLicenceAgreement>();
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestTermsOfService").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineGuestTermsOfService>();
	}
}

public class AccountSettings_ShowTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowTermsOfService> {
	
	protected override void OnYes () { // accept
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowTermsOfService").SetEventAction("Accept"));
		// Guests must still pass the EULA check. Other users record the terms acceptance first.
		if (SubSystem<UserAccountMgr>.Instance.isGuest) {
			StateMachine.GotoState<AccountSettings_CheckEndUserLicenceAgreement>();
		}
		else {
			StateMachine.GotoState<AccountSettings_AcceptTermsOfService>();
		}
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowTermsOfService").SetEventAction("Decline"));
		StateMachine.GotoState<AccountSettings_PromptDeclineTermsOfService>();
	}
}
