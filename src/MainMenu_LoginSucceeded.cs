/*
 * Passes straight through on entry, moving to the logged-in state right after the base entry logic
 * has run.
 */
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu_LoginSucceeded : State<MainMenu_LoginSucceeded>
{
	/*--------------------------------------------------------------------------------------------------------*/
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

        this.StateMachine.GotoState(State<MainMenu_LoggedIn>.Instance);
	}
}
