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
       ( State< MainMenu >.Instance.IsActive ) ||
       ( State< SongDetails >.Instance.IsActive ) ||
       ( State< SongSelect >.Instance.IsActive ) ||
       ( State< Results >.Instance.IsActive ) ||
       ( State< ScoreOverview >.Instance.IsActive ) ||
       ( State< AwardOverview >.Instance.IsActive ) ||
       ( State< Settings >.Instance.IsActive )
      )
    {
      // Go to my account ready
      StateBase tPrev = StateMachine.GotoState( State< UserAccount_Ready >.Instance );
    }
  }
}
