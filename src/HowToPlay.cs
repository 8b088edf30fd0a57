/*
 * Back-press handler that sends the state machine to the MainMenu state.
 */
using Monkey;

public class HowToPlay : Common_Back<HowToPlay>
{
	protected override void OnBackPressed()
	{
		StateMachine.GotoState("MainMenu");
	}
}
