/*
 * Error dialog for rejected new account credentials; OK sends the player back to the new account
 * form.
 */
using UnityEngine;

public class AccountSettings_CheckNewAccountCredentialsFailed : Common_ErrorBase<AccountSettings_CheckNewAccountCredentialsFailed>
{
    public AccountSettings_CheckNewAccountCredentialsFailed()
    {
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        StateMachine.GotoState(State<AccountSettings_NewAccount>.Instance);
    }
    
    public void Configure(string reasonKey)
    {
        Configure("ACCOUNT_REGISTER_FAILED_TITLE", reasonKey);
    }

    protected override string GetMessageText()
    {
        string msg = base.GetMessageText();

        // Only the first placeholder found is filled. If the message contains {33}, that gets the
        // stored email; otherwise {66} gets the stored username. A message with both keeps {66} as
        // is.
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
