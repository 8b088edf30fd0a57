using UnityEngine;

public class FacebookLink_Linking : State<FacebookLink_Linking>
{
  public override void EnterState(StateBase priorState)
  {
      // let the superclass do what else it wants to
      base.EnterState(priorState);
      
      // These handlers are added on entry and removed in ExitState, so a link result that arrives
      // after leaving this state does not trigger a transition from here.
      SubSystem<UserAccountMgr>.Instance.LinkFacebookRequest.OnRequestSucceeded += OnLinkSucceeded;
      SubSystem<UserAccountMgr>.Instance.LinkFacebookRequest.OnRequestFailed += OnLinkFailed;
      
      // make the call to add the facebook link for this account
      SubSystem<UserAccountMgr>.Instance.LinkFacebookRequest.Execute();
      
  }

  public override void ExitState(StateBase nextState)
  {
    SubSystem<UserAccountMgr>.Instance.LinkFacebookRequest.OnRequestSucceeded -= OnLinkSucceeded;
    SubSystem<UserAccountMgr>.Instance.LinkFacebookRequest.OnRequestFailed -= OnLinkFailed;
    
    base.ExitState(nextState);
  }
  
  #region event handler methods
  
  protected virtual void OnLinkSucceeded(bool bSaveUserInfo)
  {
    //We should only get back here after the web service request (FacebookLink)
    StateMachine.GotoState(State<FacebookLink_Ready>.Instance);
  }
    
  protected virtual void OnLinkFailed(int error, string message, bool willRetry)
  {
    // The failure state gets the server message before the transition so it has text to show on
    // entry.
    FacebookLink_LinkingFailed.Instance.Configure(message);
    StateMachine.GotoState(State<FacebookLink_LinkingFailed>.Instance);
  }
  
  #endregion
}
