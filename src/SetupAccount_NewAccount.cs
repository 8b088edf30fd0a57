/*
 * Account-creation screen built on Common_CreateAccountBase: registering hands off to
 * SetupAccount_CheckNewAccountCredentials, and Back logs an analytics event and returns to
 * whichever of SetupAccount_Options or SetupAccount_Login last led here.
 */
using UnityEngine;

public class SetupAccount_NewAccount : Common_CreateAccountBase<SetupAccount_NewAccount>
{
  //////////////////////////////////////////////////////////////////////////////
  StateBase mPriorState;

  //////////////////////////////////////////////////////////////////////////////
  public override void OnRegister(Btn btn)
  {
    base.OnRegister(btn);

    StateMachine.GotoState(State<SetupAccount_CheckNewAccountCredentials>.Instance);
  }

  //////////////////////////////////////////////////////////////////////////////
  protected override void OnBackPressed()
  {
    SubSystem<AnalyticsMgr>.Instance.LogEvent(
      new EventHitBuilder()
      .SetEventCategory("SetupAccount_NewAccount")
      .SetEventAction("Back"));

    StateMachine.GotoState(mPriorState);
  }

  //////////////////////////////////////////////////////////////////////////////
  public override void EnterState( StateBase priorState)
  {
    base.EnterState(priorState);

    // Only these two screens are recorded; entering from any other state, such as coming back from
    // the credentials check, keeps the earlier value so Back still returns to Options or Login.
    if (priorState == State<SetupAccount_Options>.Instance
        || priorState == State<SetupAccount_Login>.Instance
    )
    {
      mPriorState = priorState;
    }
  }
}
