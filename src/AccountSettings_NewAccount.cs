using UnityEngine;

/// <summary>
/// Class to encapsulate functionality of the ''Account Settings - New Account'' panel.
/// </summary>
public class AccountSettings_NewAccount : Common_CreateAccountBase<AccountSettings_NewAccount>
{
    // Private Member Fields
    private StateBase priorState;


    // Public Member Functions

    public override void OnRegister (Btn btn)
    {
        {
            base.OnRegister(btn);

            // After base register handling, the credentials are checked in their own panel.
            StateMachine.GotoState(AccountSettings_CheckNewAccountCredentials.Instance);
        }
    }


    /// <summary>
    /// Back is logged to analytics before returning to the state recorded on entry.
    /// </summary>
    protected override void OnBackPressed ()
    {
        SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings_NewAccount").SetEventAction("Back"));
        StateMachine.GotoState(this.priorState);
    }


    /// <summary>
    /// Only Options, Login or account setup are kept as the Back target; any other entry path makes
    /// Back go to Inactive.
    /// </summary>
    public override void EnterState (StateBase priorState)
    {
        base.EnterState(priorState);

        // If we're coming from the Account Settings Options or Login state, or Autoupdate account setup, go back to
        // our prior state, otherwise return to inactive.
        if ((priorState == AccountSettings_Options.Instance) || (priorState == AccountSettings_Login.Instance) ||
            (priorState == AutoUpdate_AccountSetup.Instance))
            this.priorState = priorState;
        else
            this.priorState = AccountSettings_Inactive.Instance;

        // Play the announcer
        SubSystem<AudioMgr>.Instance.Announcer.NewAccount.Play();
    }

}
