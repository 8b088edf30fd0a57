using UnityEngine;

/// <summary>
/// Account settings EULA screen. Every choice is logged to analytics before the state changes, so
/// the event is sent even if the next state fails.
/// </summary>
public class AccountSettings_ShowEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowEndUserLicenceAgreement> {
	
	protected override void OnYes () { // accept
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowEndUserLicenceAgreement").SetEventAction("Accept"));
		// Guests go on to account creation; other users go to the state that records the
		// acceptance.
		if (SubSystem<UserAccountMgr>.instance.isGuest) {
			fsm.GotoState<AccountSettings_CreatingAccount>();
		}
		else {
			fsm.GotoState<AccountSettings_AcceptEndUserLicenceAgreement>();
		}
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowEndUserLicenceAgreement").SetEventAction("Decline"));
		fsm.GotoState<AccountSettings_PromptDeclineEndUserLicenceAgreement>();
	}
}

/// <summary>
/// Guest variant: shows the guest EULA text and stores the accepted version on the device manager
/// instead of moving to an account step.
/// </summary>
public class AccountSettings_ShowGuestEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowGuestEndUserLicenceAgreement> {
	protected override string OnGetText() {
		return SubSystem<UserAccountMgr>.instance.guestEndUserLicenceAgreementText;
	}
	
	protected override void OnYes () { // accept
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestEndUserLicenceAgreement").SetEventAction("Accept"));
		// Stores the version ID shown right now as the accepted one, then leaves the settings
		// flow.
		SubSystem<UserAccountMgr>.instance.chosenGuestEndUserLicenceAgreementVersionID = SubSystem<UserAccountMgr>.instance.currentGuestEndUserLicenceAgreementVersionID;
		fsm.GotoState<AccountSettings_Inactive>();
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestEndUserLicenceAgreement").SetEventAction("Decline"));
		fsm.GotoState<AccountSettings_PromptDeclineGuestEndUserLicenceAgreement>();
	}
}

public class AccountSettings_ShowGuestTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowGuestTermsOfService> {
	protected override string OnGetText() {
		return SubSystem<UserAccountMgr>.instance.guestTermsOfServiceText;
	}
	
	protected override void OnYes () {
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestTermsOfService").SetEventAction("Accept"));
		// Records the hash of the terms just accepted. The next state is the SetupAccount EULA
		// check, not an AccountSettings state.
		SubSystem<UserAccountMgr>.instance.chosenGuestTermsOfServiceHash = SubSystem<UserAccountMgr>.instance.currentGuestTermsOfServiceHash;
		fsm.GotoState<SetupAccount_CheckEndUserLicenceAgreement>();
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowGuestTermsOfService").SetEventAction("Decline"));
		fsm.GotoState<AccountSettings_PromptDeclineGuestTermsOfService>();
	}
}

public class AccountSettings_ShowTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowTermsOfService> {
	
	protected override void OnYes () { // accept
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowTermsOfService").SetEventAction("Accept"));
		// Guests must still pass the EULA check. Other users record the terms acceptance first.
		if (SubSystem<UserAccountMgr>.instance.isGuest) {
			fsm.GotoState<AccountSettings_CheckEndUserLicenceAgreement>();
		}
		else {
			fsm.GotoState<AccountSettings_AcceptTermsOfService>();
		}
	}
	
	protected override void OnNo () {
		SubSystem<AnalyticsMgr>.instance.LogEvent (new EventHitBuilder().SetEventCategory ("AccountSettings_ShowTermsOfService").SetEventAction("Decline"));
		fsm.GotoState<AccountSettings_PromptDeclineTermsOfService>();
	}
}
