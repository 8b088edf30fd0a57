/// <summary>
/// Confirmation state for a newly created account in the song flow; its OK handler moves to the
/// logging-in state.
/// </summary>
[HasSubStates]
public class PlaySong_CreateAccountSucceeded : Common_CreateAccountSucceededBase<PlaySong_CreateAccountSucceeded>
{	
	protected override void OnOkClicked (Btn b)
	{
		// Go straight to logging in
		StateMachine.GotoState(State<PlaySong_LoggingIn>.Instance);
	}
}
