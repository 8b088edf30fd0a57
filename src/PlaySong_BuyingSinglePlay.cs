/*
 * State for a single play being bought; its constructor is empty and its enter and exit hooks only
 * call the base state.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_BuyingSinglePlay : State<PlaySong_BuyingSinglePlay>
{
	public PlaySong_BuyingSinglePlay()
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
