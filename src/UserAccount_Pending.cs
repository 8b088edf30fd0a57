/*
 * Holds the user account state while the account manager reports a pending status, then moves the
 * state machine to UserAccount_Ready once one of the listed screens has finished its transition.
 */
using UnityEngine;

public class UserAccount_Pending : State< UserAccount_Pending >
{
  ///////////////////////////////////////////////////////////////////
  // PUBLIC METHODS
  ///////////////////////////////////////////////////////////////////
  public UserAccount_Pending()
  {

  }

  public override void Init( StateMachine sm )
  {
    base.Init( sm );
  }

  ///////////////////////////////////////////////////////////////////
  // Transitions
  ///////////////////////////////////////////////////////////////////
  protected override void Update()
  {
    base.Update();

    // Checked first, so no transition can happen until the pending status clears; the check runs
    // again on every update.
    if( SubSystem< UserAccountMgr >.Instance.StatusPending )
      return;

    // One listed state with TransitionComplete set is enough; if none has it, this state stays and
    // checks again on the next update.
    if(
       ( State< MainMenu >.Instance.TransitionComplete ) ||
       ( State< SongDetails >.Instance.TransitionComplete ) ||
       ( State< SongSelect >.Instance.TransitionComplete ) ||
       ( State< Results >.Instance.TransitionComplete ) ||
       ( State< ScoreOverview >.Instance.TransitionComplete ) ||
       ( State< AwardOverview >.Instance.TransitionComplete ) ||
       ( State< Settings >.Instance.TransitionComplete )
      )
    {
      // Go to my account ready
      StateBase tPrev = StateMachine.GotoState( State< UserAccount_Ready >.Instance );
    }
  }
}
