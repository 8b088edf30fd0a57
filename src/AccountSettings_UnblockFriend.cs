/*
 * Confirmation dialog for unblocking one friend. Configure must store the friend before the state
 * is entered, because the message text reads the friend's username. Yes attempts the unblock. A
 * missing friend or a failed unblock leads to an error state. No closes the dialog without
 * changes.
 */
using UnityEngine;

public class AccountSettings_UnblockFriend : Common_ConfirmDialogBase<AccountSettings_UnblockFriend>
{
	Friend friend;
	
	public AccountSettings_UnblockFriend()
	{

	}
	
	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);
		SubSystem<AudioMgr>.Instance.Announcer.AreYouSure.Play();
	}
	
	/// <summary>
	/// Must be called before entering the state.
	/// </summary>
	public void Configure(Friend friend)
	{
		this.friend = friend;
	}
	
	protected override string GetTitleText ()
	{
		return Localize.GetText("PROMPT_UNBLOCK_FRIEND_TITLE");
	}
	
	protected override string GetMessageText ()
	{
		// "{66}" is the placeholder in the localized text that receives the user name.
		return Localize.GetText("PROMPT_UNBLOCK_FRIEND_MSG").Replace("{66}", friend.Username);
	}
	
	protected override string GetOkButtonText ()
	{
		return Localize.GetText("YES_BTN");
	}
	
	protected override string GetCancelButtonText ()
	{
		return Localize.GetText("NO_BTN");
	}
	
	protected override void OnOkConfirmed ()
	{
		// A null friend and a false result from Unblock both route to the error state.
		if (friend != null && friend.Unblock())
		{
			StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
		}
		else
		{
			StateMachine.GotoState(State<AccountSettings_UnableToProcessRequest>.Instance);
		}
	}
	
	protected override void OnCancelConfirmed ()
	{
		// Cancelling leaves the block in place and closes account settings.
		StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
	}
}
