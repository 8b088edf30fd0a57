/*
 * Error state for a connection failure, with fixed title and message keys set in Start; OK returns
 * the song flow to inactive.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_ConnectionError : Common_ErrorBase<PlaySong_ConnectionError>
{
	protected void Start()
	{
		Configure("CONNECTION_ERROR_TITLE", "CONNECTION_ERROR_MSG");
	}	
	
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
	}
	
}
