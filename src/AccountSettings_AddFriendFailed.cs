/*
 * Error dialog for a failed friend add; the title key is fixed, the caller supplies the reason
 * key, and OK returns the machine to the inactive state.
 */
using UnityEngine;

public class AccountSettings_AddFriendFailed : Common_ErrorBase<AccountSettings_AddFriendFailed>
{
    public AccountSettings_AddFriendFailed()
    {
    }

    public void Configure(string reasonKey)
    {
        Configure("ADD_FRIEND_FAILED_TITLE", reasonKey);
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
}
