/*
 * Terms of service screen for account settings, with no URL override. Accepting and declining each
 * log an analytics event and then switch the root state.
 */
using UnityEngine;

public class AccountSettings_ShowTermsOfService : Common_ShowTermsOfService<AccountSettings_ShowTermsOfService>
{
    protected override void OnAccept()
    {
        Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowTermsOfService).Name)
                                                                          .SetEventAction("Accept"));

        // A logged-in user moves on to the licence agreement check, while others first go through
        // their own terms acceptance state.
        if ( Kernel.userAccountMgr.isLoggedIn )
        {
            RootState.GotoState<AccountSettings_CheckEndUserLicenceAgreement>();
        }
        else
        {
			RootState.GotoState<AccountSettings_AcceptTermsOfService>();
        }
    }

    protected override void OnDecline()
    {
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowTermsOfService).Name)
                                                                          .SetEventAction("Decline"));

        RootState.GotoState<AccountSettings_PromptDeclineTermsOfService>();
    }
}
