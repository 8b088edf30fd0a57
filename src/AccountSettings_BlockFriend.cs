/*
 * Runs a yes/no confirmation for blocking one friend, building on the base confirm dialog, which
 * asks the overrides below for its title, message and button texts. The caller must pass the
 * friend to Configure before entering, since both the message and the OK path read it. Confirming
 * calls Block on that friend and returns to the inactive state on success; a missing friend or a
 * failed block leads to the unable-to-process state instead. Cancelling simply returns to the
 * inactive state.
 */
using System;

/// <summary>
/// Prompts the player to block the selected friend on their account.
/// </summary>
public class AccountSettings_BlockFriend : Common_ConfirmDialogBase<AccountSettings_BlockFriend> 
{
	//--------------------------------------------------------------------------
	//
	// Variables
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

	protected Friend	m_Friend;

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
		// The announcer prompt plays after the base entry has run.
		SubSystem<AudioMgr>.Instance.Announcer.AreYouSure.Play();
	}

	public void Configure(Friend friend)
	{
		this.m_Friend	= friend;
	}

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

	protected override string GetTitleText()
	{
		return	Localize.GetText( "PROMPT_BLOCK_FRIEND_TITLE" );
	}

	protected override string GetMessageText()
	{
		// m_Friend.Username is read with no null check here, so a friend must be configured before
		// the dialog text is built.
		string	localString	= Localize.GetText( "PROMPT_BLOCK_FRIEND_MSG" );
		// Substitute the "{66}" token in the string with the Username of the Friend specified.
		localString	= localString.Replace( "{66}", this.m_Friend.Username );
		return	localString;
	}

	protected override string GetOkButtonText()
	{
		return Localize.GetText( "YES_BTN" );
	}

	protected override string GetCancelButtonText()
	{
		return	Localize.GetText( "NO_BTN" );
	}

	protected override void OnOkConfirmed()
	{
		// A null friend and a false result from Block both fall through to the same failure
		// transition below.
		if ( this.m_Friend != null )
		{
			if ( this.m_Friend.Block() )
			{
				StateMachine.GotoState( State<AccountSettings_Inactive>.Instance );
				// Without this return the failure transition below would also run after a
				// successful block.
				return;
			}
		}	
		StateMachine.GotoState( State<AccountSettings_UnableToProcessRequest>.Instance );
	}

	protected override void OnCancelConfirmed()
	{
		StateMachine.GotoState( State<AccountSettings_Inactive>.Instance );
	}
}
