/*
 * Placeholder state for a finished song whose enter and exit hooks only call the base state.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_Finished : State<PlaySong_Finished>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
	}
	
	public override void ExitState(StateBase nextState)
	{
		base.ExitState (nextState);
	}
	
}
