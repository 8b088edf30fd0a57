/*
 * Placeholder state for a successful single-play purchase; its constructor is empty and entering
 * or exiting runs only the base state behavior.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_BuySinglePlaySucceeded : State<PlaySong_BuySinglePlaySucceeded>
{
	public PlaySong_BuySinglePlaySucceeded()
	{
	}
	
	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);
	}
	
	public override void ExitState (StateBase nextState)
	{
		base.ExitState (nextState);
	}
}
