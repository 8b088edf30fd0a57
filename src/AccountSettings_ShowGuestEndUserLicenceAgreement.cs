/*
 * Guest version of the licence agreement screen in account settings. It gives the base class the
 * guest agreement URL. On accept, it records the acceptance and returns to the inactive state. On
 * decline, it logs the event and moves to the guest decline prompt.
 */
using UnityEngine;

public class AccountSettings_ShowGuestEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowGuestEndUserLicenceAgreement>
{
	protected override string GetAgreementUrl()
	{
		return Kernel.userAccountMgr.guestEndUserLicenseAgreementUrl;
	}

	protected override void OnAccept()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowGuestEndUserLicenceAgreement).Name)
                                                                          .SetEventAction("Accept"));

		// The accepted value is set to the current agreement version, not to a plain flag.
		Kernel.userAccountMgr.guestEndUserLicenseAgreementAccepted = Kernel.userAccountMgr.guestEndUserLicenseAgreementVersion;
		RootState.GotoState<AccountSettings_Inactive>();
	}

	protected override void OnDecline()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowGuestEndUserLicenceAgreement).Name)
                                                                          .SetEventAction("Decline"));

		RootState.GotoState<AccountSettings_PromptDeclineGuestEndUserLicenceAgreement>();
	}
}
