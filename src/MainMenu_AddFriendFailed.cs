/*
 * Add-friend error screen whose OK press, after base handling, returns to the inactive add-friend
 * state.
 */
using Monkey;

public class MainMenu_AddFriendFailed : Common_ErrorBase<MainMenu_AddFriendFailed>
{
	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState((StateBase)State<MainMenu_AddFriendInactive>.Instance);
	}

	/// <summary>
	/// The title key is fixed; callers supply only the reason key.
	/// </summary>
	public void Configure(string reasonKey)
	{
		base.Configure("ADD_FRIEND_FAILED_TITLE", reasonKey);
	}
}
