/*
 * Waiting state entered while AccountSettings is open; when it reports closing, the user goes back
 * to SetupAccount_Options if still a guest who has not accepted guest status, otherwise on to
 * SetupAccount_Finished.
 */
using UnityEngine;

public class SetupAccount_WaitForAccountSettings : State<SetupAccount_WaitForAccountSettings>
{
  //////////////////////////////////////////////////////////////////////////////
  public override void EnterState(StateBase priorState)
  {
    base.EnterState(priorState);
    // Subscribed on entry and removed in ExitState, so a close of AccountSettings moves the state
    // machine only while this state is active.
    AccountSettings.Instance.OnAccountSettingsClosed += OnAccountSettingsClosed;
  }

  //////////////////////////////////////////////////////////////////////////////
  public override void ExitState(StateBase nextState)
  {
    AccountSettings.Instance.OnAccountSettingsClosed -= OnAccountSettingsClosed;

    base.ExitState(nextState);
  }

  //////////////////
  // Private methods
  //////////////////

  //////////////////////////////////////////////////////////////////////////////
  private void OnAccountSettingsClosed()
  {
    // guest status was not accepted
    if ( SubSystem<UserAccountMgr>.Instance.IsGuest
      && !SubSystem<UserAccountMgr>.Instance.AcceptedGuestStatus
    )
    {
      StateMachine.GotoState(State<SetupAccount_Options>.Instance);
    }
    // account set up
    else
    {
      StateMachine.GotoState(State<SetupAccount_Finished>.Instance);
    }
  }
}
