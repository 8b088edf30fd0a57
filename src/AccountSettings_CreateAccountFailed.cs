/*
 * Error dialog for a failed account registration; OK logs the user out and returns to the new
 * account form.
 */
using UnityEngine;

public class AccountSettings_CreateAccountFailed : Common_ErrorBase<AccountSettings_CreateAccountFailed>
{
    public AccountSettings_CreateAccountFailed()
    {
    }
    
    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

        StateMachine.GotoState(State<AccountSettings_NewAccount>.Instance);
    }
    
    public void Configure(string reasonKey)
    {
        // The reason key is the registration error code handed over by the creating-account state.
        Configure("ACCOUNT_REGISTER_FAILED_TITLE", reasonKey);
    }
    
    protected override string GetMessageText()
    {
        string msg = base.GetMessageText();
        
        // Only the first matching placeholder is replaced: {33} with the stored email takes
        // priority over {66} with the stored username.
        if (msg.Contains("{33}"))
        {
            return msg.Replace("{33}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true));
        }
        else if (msg.Contains("{66}"))
        {
            return msg.Replace("{66}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_username", string.Empty, true));
        }
        
        return msg;
    }
}
