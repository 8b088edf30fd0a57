/// <summary>
/// Handles the outcome of a login request: after the base handler runs, success moves to
/// Marketplace_LoginSucceeded. On failure, the shared Marketplace_LoginFailed instance gets the
/// reason key before the transition, so its error shows that reason.
/// </summary>
public class Marketplace_LoggingIn : 
 global::Common_LoggingInBase<global::Marketplace_LoggingIn>
{
 protected override void OnRequestSucceeded(global::System.Boolean result)
 {
   base.OnRequestSucceeded(result);
   StateMachine.GotoState(global::State<global::Marketplace_LoginSucceeded>.Instance);
 }

 protected override void OnLoginFailed(global::System.Int32 errorCode, global::System.String reasonKey, global::System.Boolean flag)
 {
   base.OnLoginFailed(errorCode, reasonKey, flag);
   global::State<global::Marketplace_LoginFailed>.Instance.Configure(reasonKey);
   StateMachine.GotoState(global::State<global::Marketplace_LoginFailed>.Instance);
 }
}
