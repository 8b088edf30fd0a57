/*
 * Confirms that a recovery email was sent. Configure stores the address, the message substitutes
 * it for the "{33}" placeholder, and OK returns to the login panel.
 */
using UnityEngine;
using System;

/// <summary>
/// Class to encapsulate the functionality of the ''Account Settings - Recover Password Succeeded'' panel.
/// </summary>
public class AccountSettings_RecoverPasswordSucceeded : Common_ErrorBase<AccountSettings_RecoverPasswordSucceeded>
{
    // Protected Member Fields
    protected string email = string.Empty;


    public void Configure(string email)
    {
        this.email = email;
    }
    

    public override void ExitState (StateBase nextState)
    {
        // Clearing on exit means a later entry without Configure shows no stale address.
        this.email = string.Empty;

        base.ExitState(nextState);
    }


    protected override string GetTitleText()
    {
        return Localize.GetText("ACCOUNT_RECOVER_TITLE");
    }

    protected override string GetMessageText()
    {
        // string.Replace swaps every occurrence of the placeholder, not just the first.
        return Localize.GetText("RECOVER_PASSWORD_SENT_EMAIL").Replace("{33}", this.email);
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();
        StateMachine.GotoState(AccountSettings_Login.Instance);
    }
}
