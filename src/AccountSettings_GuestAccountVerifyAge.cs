/// <summary>
/// Allow the end user to verify their age before continuing as a guest.
/// </summary>
public class AccountSettings_GuestAccountVerifyAge : Common_VerifyAgeBase<AccountSettings_GuestAccountVerifyAge>
{
	//--------------------------------------------------------------------------
	//
	// Variables
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Private
	//------------------------------------------------------------------------

		private StateBase m_PreviousState;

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
			// Records the prior state before the base entry runs.
			this.m_PreviousState	= priorState;
			// m_PreviousState is stored before the base entry and is not read anywhere in this
			// class.
			base.EnterState( priorState );
		}

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

		protected override void OnBtnPress_UnderAge(Btn btn)
		{
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
			// An under-age answer goes to the guest-specific failure state rather than the
			// account-creation one.
			StateMachine.GotoState( State<AccountSettings_GuestAccountVerifyAgeFailed>.Instance );
		}

		protected override void OnOldEnoughPressed(Btn btn)
		{
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
			// Passing the check continues into the guest agreement chain. CheckGuestTermsOfService
			// goes straight to the EULA check when the accepted terms version is current, or shows
			// the terms otherwise. The EULA check then either shows the EULA or closes to the
			// inactive state.
			StateMachine.GotoState( State<AccountSettings_CheckGuestTermsOfService>.Instance );
		}
}
