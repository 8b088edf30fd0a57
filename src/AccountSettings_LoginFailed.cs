/// <summary>
/// Class to encapsulate the functionality of the ''Account Settings - Login Failed'' panel.
/// </summary>
public class AccountSettings_LoginFailed : Common_ErrorBase<AccountSettings_LoginFailed>
{
    /// <summary>
    /// The reason key shown by the base comes from Configure, so call Configure before moving to
    /// this state.
    /// </summary>
    public override void EnterState (StateBase priorState)
    {
        base.EnterState(priorState);

        // Play announcer
        SubSystem<AudioMgr>.Instance.Announcer.LoginFailed.Play();
    }

    protected override void ProcessOkPress ()
    {
        // Base OK handling runs first, then the panel returns to Login.
        base.ProcessOkPress();

        // Go to the ''Login'' panel
        StateMachine.GotoState(AccountSettings_Login.Instance);
    }

    /// <summary>
    /// Configure parameters that affect the state behavior.
    /// </summary>
    /// <param name='reasonKey'>The key of the reason why this account Login has failed</param>
    public void Configure(string reasonKey)
    {
        // Configure the base
        base.Configure("ACCOUNT_LOGIN_FAILED_TITLE", reasonKey);
    }
}
