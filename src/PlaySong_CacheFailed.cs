/*
 * Error state for a failed cache that plays the announcer's try-again clip on entry and returns
 * the song flow to inactive on OK.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_CacheFailed : Common_ErrorBase<PlaySong_CacheFailed>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
		
		SubSystem<AudioMgr>.Instance.Announcer.TryAgain.Play();
	}
	
	protected void Start()
	{
		// Gives a generic unknown-error message by default; the one-argument Configure keeps this
		// title and swaps in another message key.
		Configure("CACHE_ERROR_TITLE", "UNKNOWN_ERROR");
	}
	
	public void Configure(string reason)
	{
		Configure("CACHE_ERROR_TITLE", reason);
	}
	
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
	}
	
}
