[HasSubStates]
public class PlaySong_CreatingAccount : Common_CreatingAccountBase<PlaySong_CreatingAccount>
{
	protected override void OnAccountCreated(bool isFacebook)
	{
		base.OnAccountCreated(isFacebook);
		
		StateMachine.GotoState(State<PlaySong_CreateAccountSucceeded>.Instance);
	}
	
	protected override void OnAccountCreateFailed(int status, string reason, bool isFacebook)
	{
		base.OnAccountCreateFailed(status, reason, isFacebook);
		
		// The reason has to be set on the failure state before the switch, or the dialog shows an
		// earlier reason.
		PlaySong_CreateAccountFailed.Instance.Configure(reason);
		StateMachine.GotoState(State<PlaySong_CreateAccountFailed>.Instance);		
	}
		
}
