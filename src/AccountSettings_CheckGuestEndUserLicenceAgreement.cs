/// <summary>
/// Determines if the End User Licence Agreement has been accepted and performs an appropriate resolution: i.e.
/// prompting the end user to agree, or closing the Account Settings machine.
/// </summary>
public class AccountSettings_CheckGuestEndUserLicenceAgreement : State<AccountSettings_CheckGuestEndUserLicenceAgreement>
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
		// The agreement is shown only when a newer version exists than the one accepted: latest 3
		// with accepted 2 shows it, accepted 3 or higher closes the machine.
		if ( SubSystem<UserAccountMgr>.Instance.LatestGuestEulaVersion > SubSystem<UserAccountMgr>.Instance.AcceptedGuestEulaVersion )
		{
			StateMachine.GotoState( State<AccountSettings_ShowGuestEndUserLicenceAgreement>.Instance );
		}
		else
		{
			StateMachine.GotoState( State<AccountSettings_Inactive>.Instance );
		}
	}
}
