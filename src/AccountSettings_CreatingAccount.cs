/*
 * Waits on account registration. The base class handles each result first. Success then shows the
 * success screen, and failure configures the error dialog with the error code before opening it.
 */
using UnityEngine;

public class AccountSettings_CreatingAccount : Common_CreatingAccountBase<AccountSettings_CreatingAccount>
{
    public AccountSettings_CreatingAccount()
    {
    }

    protected override void OnRegisterSucceeded(bool isGuest)
    {
        base.OnRegisterSucceeded(isGuest);

        StateMachine.GotoState(State<AccountSettings_CreateAccountSucceeded>.Instance);
    }

    protected override void OnRegisterFailed(int webErrorCode, string errorCode, bool isGuest)
    {
        base.OnRegisterFailed(webErrorCode, errorCode, isGuest);

        State<AccountSettings_CreateAccountFailed>.Instance.Configure(errorCode);

        StateMachine.GotoState(State<AccountSettings_CreateAccountFailed>.Instance);
    }
}
