/*
 * Error state for a failed single-play purchase, with fixed title and message keys set in Start;
 * OK returns the song flow to its inactive state.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_BuySinglePlayFailed : Common_ErrorBase<PlaySong_BuySinglePlayFailed>
{
	protected void Start()
	{
		Configure("BUY_SINGLEPLAY_FAILED_TITLE", "BUY_SINGLEPLAY_FAILED_MSG");
	}
	
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
	}
	
}
