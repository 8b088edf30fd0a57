/*
 * Routes the result of checking new account credentials. Valid ones move on to age verification,
 * and a failure hands its error code to the error dialog before showing it.
 */
using UnityEngine;

public class AccountSettings_CheckNewAccountCredentials : Common_CheckNewAccountCredentials<AccountSettings_CheckNewAccountCredentials>
{
    public AccountSettings_CheckNewAccountCredentials()
    {
    }

    protected override void OnCredentialsValid()
    {
        StateMachine.GotoState(State<AccountSettings_CreateAccountVerifyAge>.Instance);
    }

    protected override void OnCheckFailed(string errorCode)
    {
        State<AccountSettings_CheckNewAccountCredentialsFailed>.Instance.Configure(errorCode);

        StateMachine.GotoState(State<AccountSettings_CheckNewAccountCredentialsFailed>.Instance);
    }
}
