/*
 * Age verification failure dialog for account creation; OK sends the player back to the new
 * account form.
 */
using UnityEngine;

public class AccountSettings_CreateAccountVerifyAgeFailed : Common_CreateAccountVerifyAgeFailed<AccountSettings_CreateAccountVerifyAgeFailed>
{
    public AccountSettings_CreateAccountVerifyAgeFailed()
    {
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        StateMachine.GotoState(State<AccountSettings_NewAccount>.Instance);
    }
}
