/*
 * Confirmation dialog for accepting a friend. Configure stores the friend, and entering the dialog
 * plays an announcer prompt. Yes calls the friend's Accept and returns to the idle account state
 * on success, or moves to an error state when no friend is set or Accept reports false.
 */
using UnityEngine;

public class AccountSettings_AcceptFriend : Common_ConfirmDialogBase<AccountSettings_AcceptFriend>
{
	#region Fields

	Friend m_Friend = null;

	#endregion	// Fields
	
	
	
	#region State

	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
		
		SubSystem<AudioMgr>.Instance.Announcer.AreYouSure.Play();
	}
	
	#endregion	// State

	

	#region Methods
	
	public void Configure(Friend friend)
	{
		m_Friend = friend;
	}
	
	#endregion	// Methods

	#region Help Box

	protected override string GetTitleText()
	{
		return Localize.GetText("PROMPT_ACCEPT_FRIEND_TITLE");
	}
	protected override string GetMessageText()
	{
		// The friend's username replaces the {66} token in the localized message, so Configure
		// must run before this text is built.
		return Localize.GetText("PROMPT_ACCEPT_FRIEND_MSG").Replace("{66}", m_Friend.Username);
	}

	#endregion // Help Box
	
	#region Buttons

	protected override string GetOkButtonText()
	{
		return Localize.GetText("YES_BTN");
	}
	
	protected override string GetCancelButtonText()
	{
		return Localize.GetText("NO_BTN");
	}
	
	protected override void OnOkConfirmed()
	{
		if(m_Friend.NotNull() && m_Friend.Accept())
			StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
		else
			StateMachine.GotoState(State<AccountSettings_UnableToProcessRequest>.Instance);
	}
	
	protected override void OnCancelConfirmed()
	{
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}
	
	#endregion	// Buttons
}
