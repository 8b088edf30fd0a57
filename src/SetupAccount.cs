/*
 * Runs account setup as a nested state machine inside the main one. Configure must be called
 * before entering if the flow should go straight to logging in to an existing account. Otherwise
 * the sub machine starts at the options screen. Update polls the sub machine and moves the main
 * machine to AutoUpdate once it reaches finishedState.
 */
using UnityEngine;

public class SetupAccount : State<SetupAccount>
{
    public StateMachine SubSM;
    public StateBase finishedState;
    
    // Internal tracked variables
    protected bool directToLogin = false;
    
    public SetupAccount()
    {
    }

    public void Configure(bool directToLogin)
    {
        this.directToLogin = directToLogin;
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        // The direct path sends the login request before the sub machine enters the state that
        // waits for the account settings.
        if (directToLogin)
        {
            AccountSettings.Instance.RequestLoginExistingAccount();
            SubSM.GotoState<SetupAccount_WaitForAccountSettings>();
        }
        else
        {
            SubSM.GotoState<SetupAccount_Options>();
        }
    }

    public override void ExitState(StateBase nextState)
    {
        base.ExitState(nextState);
        // The sub machine is parked by state name so it stays idle while this state is inactive.
        SubSM.GotoState("SetupAccount_Inactive");

        // Records that setup was shown, whatever way the state was left.
        SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.System, "setup_account_presented", 1, true);
        
        // Resetting here means a later entry without Configure goes to the options screen.
        directToLogin = false;
    }

    protected override void Update()
    {
        base.Update();
        
        if (SubSM.GetCurrentState() == finishedState)
        {
            StateMachine.GotoState<AutoUpdate>();
        }
    }
}
