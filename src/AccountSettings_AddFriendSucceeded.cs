using UnityEngine;

/// <summary>
/// The title and message come from fixed keys, so no Configure call is needed before entering.
/// </summary>
public class AccountSettings_AddFriendSucceeded : Common_ErrorBase<AccountSettings_AddFriendSucceeded>
{
    public AccountSettings_AddFriendSucceeded()
    {
    }

    protected override string GetSucceededTitle()
    {
        return Localize.GetText("ADD_FRIEND_SUCCEEDED_TITLE");
    }

    protected override string GetMessageText()
    {
        return Localize.GetText("ADD_FRIEND_SUCCEEDED_MSG");
    }

    protected override void OnAcknowledged()
    {
        // Base handling runs first, then the flow always returns to the inactive state.
        base.OnAcknowledged();

        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
}
