/// <summary>
/// Account-creation state for the song flow that sends a successful registration to the succeeded
/// state and a failed one to the failed state.
/// </summary>
[HasSubStates]
public class PlaySong_CreatingAccount : Common_CreatingAccountBase<PlaySong_CreatingAccount>
{
	protected override void OnRegisterSucceeded(bool isFacebook)
	{
		base.OnRegisterSucceeded(isFacebook);
		
		StateMachine.GotoState(State<PlaySong_CreateAccountSucceeded>.Instance);
	}
	
	protected override void OnRegisterFailed(int status, string reason, bool isFacebook)
	{
		base.OnRegisterFailed(status, reason, isFacebook);
		
		// The reason key is set on the failure state before switching, so that state already has
		// its message when it is entered.
		PlaySong_CreateAccountFailed.Instance.Configure(reason);
		StateMachine.GotoState(State<PlaySong_CreateAccountFailed>.Instance);		
	}
		
}
