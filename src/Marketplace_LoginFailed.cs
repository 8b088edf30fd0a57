/// <summary>
/// Shows the login error, titled with a fixed key plus the reason key from Configure. Pressing OK
/// runs the base handling, then returns to Marketplace_RequireLogin.
/// </summary>
public class Marketplace_LoginFailed : 
 global::Common_ErrorBase<global::Marketplace_LoginFailed>
{
 protected override void ProcessOkPress()
 {
   base.ProcessOkPress();
   StateMachine.GotoState(global::State<global::Marketplace_RequireLogin>.Instance);
 }

 public void Configure(global::System.String reasonKey)
 {
   base.Configure("ACCOUNT_LOGIN_FAILED_TITLE", reasonKey);
 }
}
