using UnityEngine;

/// <summary>
/// Waits for the account status to clear, then moves to the account-ready state.
/// </summary>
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

    // Pending status blocks the move even after a menu transition completes.
    if( SubSystem< UserAccountMgr >.Instance.StatusPending )
      return;

    // Any one listed state with a finished transition is enough.
    if(
       ( State< MainMenu >.sm_iInstance.TransitionComplete ) ||
       ( State< SongDetails >.sm_iInstance.TransitionComplete ) ||
       ( State< SongSelect >.sm_iInstance.TransitionComplete ) ||
       ( State< Results >.sm_iInstance.TransitionComplete ) ||
       ( State< ScoreOverview >.sm_iInstance.TransitionComplete ) ||
       ( State< AwardOverview >.sm_iInstance.TransitionComplete ) ||
       ( State< Settings >.sm_iInstance.TransitionComplete )
      )
    {
      // Go to my account ready
      StateBase tPrev = mParentSM.GotoState( State< UserAccount_Ready >.sm_iInstance );
    }
  }
}
