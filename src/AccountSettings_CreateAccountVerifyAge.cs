/// <summary>
/// Allow the end user to verify their age before creating an account.
/// </summary>
public class AccountSettings_CreateAccountVerifyAge : Common_VerifyAgeBase<AccountSettings_CreateAccountVerifyAge>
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
			// m_PreviousState is recorded first and is not read anywhere in this class; the base
			// entry then sets up the age prompt.
			base.EnterState( priorState );
		}

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

		protected override void OnBtnPress_UnderAge(Btn btn)
		{
			// An under-age answer goes to the account-creation failure state. Both answers play
			// the same Yes sound.
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
			StateMachine.GotoState( State<AccountSettings_CreateAccountVerifyAgeFailed>.Instance );
		}

		protected override void OnOldEnoughPressed(Btn btn)
		{
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
			// Passing the check starts the account-creation agreement chain at
			// AccountSettings_CheckTermsOfService; the guest variant instead enters the guest
			// terms check.
			StateMachine.GotoState( State<AccountSettings_CheckTermsOfService>.Instance );
		}
}
