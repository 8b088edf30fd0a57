/*
 * Confirmation dialog for a successful friend add. Its title and message come from fixed
 * localization keys, so it needs no Configure call, and OK returns the machine to the inactive
 * state.
 */
using UnityEngine;

public class AccountSettings_AddFriendSucceeded : Common_ErrorBase<AccountSettings_AddFriendSucceeded>
{
    public AccountSettings_AddFriendSucceeded()
    {
    }

    protected override string GetTitleText()
    {
        return Localize.GetText("ADD_FRIEND_SUCCEEDED_TITLE");
    }

    protected override string GetMessageText()
    {
        return Localize.GetText("ADD_FRIEND_SUCCEEDED_MSG");
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
}
