/*
 * Guest terms of service screen. It supplies the guest terms URL. On accept, it records the
 * accepted version and continues to the licence agreement check. Each choice logs an analytics
 * event, using this class's name as the category.
 */
using UnityEngine;

public class AccountSettings_ShowGuestTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowGuestTermsOfService>
{
	protected override string GetAgreementUrl()
	{
		return Kernel.userAccountMgr.guestTermsOfServiceUrl;
	}

	protected override void OnAccept()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowGuestTermsOfService).Name)
                                                                          .SetEventAction("Accept"));

		Kernel.userAccountMgr.guestTermsOfServiceAccepted = Kernel.userAccountMgr.guestTermsOfServiceVersion;
		// The next state is the SetupAccount licence check, not an AccountSettings state.
		RootState.GotoState<SetupAccount_CheckEndUserLicenceAgreement>();
	}

	protected override void OnDecline()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowGuestTermsOfService).Name)
                                                                          .SetEventAction("Decline"));

		RootState.GotoState<AccountSettings_PromptDeclineGuestTermsOfService>();
	}
}
