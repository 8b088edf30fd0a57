using UnityEngine;

/// <summary>
/// Class to encapsulate functionality of the ''Account Settings - Login'' panel.
/// </summary>
public class AccountSettings_Login : Common_LoginBase<AccountSettings_Login>
{
    // Private Member Fields
    private StateBase priorState;


    // Public Member Functions

    public override void EnterState (StateBase priorState)
    {
        // The base entry runs first; only then are the announcer and the return target set.
        base.EnterState(priorState);

        // Play the announcer
        if (!AutoUpdate.Instance.IsActive) SubSystem<AudioMgr>.Instance.Announcer.LoginDialogOpened.Play();

        // Determine the state we will return to when exiting this state
        if ((priorState == AccountSettings_Options.Instance) ||
            (priorState == AutoUpdate_AccountSetup.Instance))
            this.priorState = priorState;
        else
            this.priorState = AccountSettings_Inactive.Instance;
    }


    protected override void HandleLogin ()
    {
        // Base login handling runs before the move to the Logging In panel.
        base.HandleLogin();

        // Go to the ''Logging In'' panel
        StateMachine.GotoState(AccountSettings_LoggingIn.Instance);
    }

    protected override void HandleNewAccount ()
    {
        base.HandleNewAccount();

        // Go to the ''New Account'' panel
        StateMachine.GotoState(AccountSettings_NewAccount.Instance);
    }

    protected override void HandleRecoverPassword ()
    {
        base.HandleRecoverPassword ();

        // Go to the ''Recover Password'' panel
        StateMachine.GotoState(AccountSettings_RecoverPassword.Instance);
    }

    /// <summary>
    /// Back goes to the target recorded on entry. Only Options or account setup are kept; any other
    /// entry path returns to Inactive.
    /// </summary>
    protected override void OnBackPressed ()
    {
        // Return to the prior state
        StateMachine.GotoState(this.priorState);
    }
}
