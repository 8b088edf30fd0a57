/*
 * Idle state of the song flow, marked as the default substate; most error states here return to it
 * when OK is pressed.
 */
using UnityEngine;

[DefaultSubstate]
public class PlaySong_Inactive : State<PlaySong_Inactive>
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
