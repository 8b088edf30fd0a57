/*
 * Success screen after account creation; OK moves straight on to logging in with the new account.
 */
using UnityEngine;

public class AccountSettings_CreateAccountSucceeded : Common_CreateAccountSucceededBase<AccountSettings_CreateAccountSucceeded>
{
    public AccountSettings_CreateAccountSucceeded()
    {
    }

    protected override void OnOkClicked(Btn btn)
    {
        StateMachine.GotoState(State<AccountSettings_LoggingIn>.Instance);
    }
}
