/// <summary>
/// Shows the account-creation error, titled with a fixed key plus the given reason key, with any
/// "{1}" in the message replaced by the stored account email (empty if none). Pressing OK runs the
/// base handling, then returns to Marketplace_RequireLogin.
/// </summary>
public class Marketplace_CreateAccountFailed : 
 global::Common_ErrorBase<global::Marketplace_CreateAccountFailed>
{
 protected override void ProcessOkPress()
 {
   base.ProcessOkPress();
   StateMachine.GotoState(global::State<global::Marketplace_RequireLogin>.Instance);
 }

 public void Configure(global::System.String reasonKey)
 {
   base.Configure("ACCOUNT_REGISTER_FAILED_TITLE", reasonKey);
 }

 protected override global::System.String GetMessageText()
 {
   return base.GetMessageText().Replace("{1}", global::SubSystem<global::DataStoreMgr>.Instance.GetString(global::DataStoreType.System, "account_email", global::System.String.Empty, true));
 }
}
