/*
 * Waits on login, and the base class handles each result first. Success continues to the terms of
 * service check, and failure passes the error code to the login error dialog before showing it.
 */
using UnityEngine;

public class AccountSettings_LoggingIn : Common_LoggingInBase<AccountSettings_LoggingIn>
{
    public AccountSettings_LoggingIn()
    {
    }

    protected override void OnRequestSucceeded(bool isGuest)
    {
        base.OnRequestSucceeded(isGuest);

        StateMachine.GotoState(State<AccountSettings_CheckTermsOfService>.Instance);
    }

    protected override void OnLoginFailed(int webErrorCode, string errorCode, bool isGuest)
    {
        base.OnLoginFailed(webErrorCode, errorCode, isGuest);

        State<AccountSettings_LoginFailed>.Instance.Configure(errorCode);

        StateMachine.GotoState(State<AccountSettings_LoginFailed>.Instance);
    }
}
