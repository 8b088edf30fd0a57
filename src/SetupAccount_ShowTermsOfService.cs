/*
 * Terms of service screen for account setup. Accepting leads toward the licence agreement and
 * declining leads to a decline prompt. Both choices log an analytics event first.
 */
using UnityEngine;

public class SetupAccount_ShowTermsOfService : Common_ShowTermsOfService<SetupAccount_ShowTermsOfService>
{
	protected override void OnAccept()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(SetupAccount_ShowTermsOfService).Name)
                                                                          .SetEventAction("Accept"));
		
		// Logged-in users skip straight to the licence check, and others go to the terms
		// acceptance state.
		if ( Kernel.userAccountMgr.isLoggedIn )
		{
			RootState.GotoState<SetupAccount_CheckEndUserLicenceAgreement>();
		}
		else
		{
			RootState.GotoState<SetupAccount_AcceptTermsOfService>();
		}
	}

	protected override void OnDecline()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(SetupAccount_ShowTermsOfService).Name)
                                                                          .SetEventAction("Decline"));

		RootState.GotoState<SetupAccount_PromptDeclineTermsOfService>();
	}
}
