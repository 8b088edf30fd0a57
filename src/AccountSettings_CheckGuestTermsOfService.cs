/// <summary>
/// Determines if the Terms of service has been accepted and performs an appropriate resolution: i.e.
/// prompting the end user to agree, or continuing with the End User Licence Agreement check.
/// </summary>
public class AccountSettings_CheckGuestTermsOfService : State<AccountSettings_CheckGuestTermsOfService>
{
	//--------------------------------------------------------------------------
	//
	// Methods
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Public
	//------------------------------------------------------------------------

	public override void EnterState(StateBase priorState)
	{
		base.EnterState( priorState );
		// Terms of service come before the licence check; when the accepted version is current
		// (latest 2, accepted 2) flow moves on, otherwise the terms are shown.
		if ( SubSystem<UserAccountMgr>.Instance.LatestGuestTosVersion <= SubSystem<UserAccountMgr>.Instance.AcceptedGuestTosVersion )
		{
			StateMachine.GotoState( State<AccountSettings_CheckGuestEndUserLicenceAgreement>.Instance );
		}
		else
		{
			StateMachine.GotoState( State<AccountSettings_ShowGuestTermsOfService>.Instance );
		}
	}
}
