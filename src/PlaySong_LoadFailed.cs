/*
 * Error state for a song that failed to load, with a fixed title and a caller-supplied reason key;
 * OK returns to inactive.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_LoadFailed : Common_ErrorBase<PlaySong_LoadFailed>
{
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
	}
	
	public void Configure(string reasonKey)
	{
		base.Configure("LOAD_SONG_FAILED_TITLE", reasonKey);
	}
	
}
