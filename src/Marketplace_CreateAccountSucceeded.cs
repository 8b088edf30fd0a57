/// <summary>
/// Pressing OK moves straight to Marketplace_LoggingIn, so a newly created account goes on to log
/// in.
/// </summary>
public class Marketplace_CreateAccountSucceeded : 
 global::Common_CreateAccountSucceededBase<global::Marketplace_CreateAccountSucceeded>
{
 protected override void OnOkClicked(global::Btn button)
 {
   StateMachine.GotoState(global::State<global::Marketplace_LoggingIn>.Instance);
 }
}
