/*
 * Licence agreement screen for the account setup flow. It mirrors the account settings version but
 * targets SetupAccount states. Each choice logs an analytics event, using this class's name as the
 * category.
 */
using UnityEngine;

public class SetupAccount_ShowEndUserLicenceAgreement : Common_ShowEndUserLicenceAgreement<SetupAccount_ShowEndUserLicenceAgreement>
{
	protected override void OnAccept()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(SetupAccount_ShowEndUserLicenceAgreement).Name)
                                                                          .SetEventAction("Accept"));
		
		// When logged in, account creation starts at once; otherwise the agreement acceptance
		// state runs first.
		if ( Kernel.userAccountMgr.isLoggedIn )
		{
			RootState.GotoState<SetupAccount_CreatingAccount>();
		}
		else
		{
			RootState.GotoState<SetupAccount_AcceptEndUserLicenceAgreement>();
		}
	}

	protected override void OnDecline()
	{
		Kernel.analyticsMgr.LogEvent(new EventHitBuilder().SetEventCategory(typeof(SetupAccount_ShowEndUserLicenceAgreement).Name)
                                                                          .SetEventAction("Decline"));

		RootState.GotoState<SetupAccount_PromptDeclineEndUserLicenceAgreement>();
	}
}
