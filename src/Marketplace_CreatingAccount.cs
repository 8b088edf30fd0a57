/// <summary>
/// Handles the outcome of account registration: after the base handler runs, success moves to
/// Marketplace_CreateAccountSucceeded. On failure, the shared failed-state instance is configured
/// with the reason key before entering it, so the error shows that reason.
/// </summary>
public class Marketplace_CreatingAccount : 
 global::Common_CreatingAccountBase<global::Marketplace_CreatingAccount>
{
 protected override void OnRegisterSucceeded(global::System.Boolean result)
 {
   base.OnRegisterSucceeded(result);
   StateMachine.GotoState(global::State<global::Marketplace_CreateAccountSucceeded>.Instance);
 }

 protected override void OnRegisterFailed(global::System.Int32 errorCode, global::System.String reasonKey, global::System.Boolean flag)
 {
   base.OnRegisterFailed(errorCode, reasonKey, flag);
   global::State<global::Marketplace_CreateAccountFailed>.Instance.Configure(reasonKey);
   StateMachine.GotoState(global::State<global::Marketplace_CreateAccountFailed>.Instance);
 }
}
