/*
 * Error state for a failed song purchase, with a fixed title and a caller-supplied reason key; OK
 * leads to the premium-required state.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_BuySongFailed : Common_ErrorBase<PlaySong_BuySongFailed>
{
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<PlaySong_RequirePremium>.Instance);
	}
	
	public void Configure(string reasonKey)
	{
		base.Configure("BUY_SONG_FAILED_TITLE", reasonKey);
	}
	
}
