/*
 * Handles the two choices on the account settings licence agreement screen. Each choice logs an
 * analytics event, using this class's name as the category, and then moves the root state machine
 * on. Accepting depends on login state, and declining goes to a prompt state.
 */
using UnityEngine;

public class AccountSettings_ShowEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<AccountSettings_ShowEndUserLicenceAgreement>
{
	protected override void OnAccept()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowEndUserLicenceAgreement).Name)
                                                                          .SetEventAction("Accept"));

        // Logged-in users go straight to account creation, while others first pass through the
        // separate acceptance state.
        if ( Kernel.userAccountMgr.isLoggedIn )
        {
            RootState.GotoState<AccountSettings_CreatingAccount>();
        }
        else
        {
			RootState.GotoState<AccountSettings_AcceptEndUserLicenceAgreement>();
        }
	}

	protected override void OnDecline()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(AccountSettings_ShowEndUserLicenceAgreement).Name)
                                                                          .SetEventAction("Decline"));

		RootState.GotoState<AccountSettings_PromptDeclineEndUserLicenceAgreement>();
	}
}
