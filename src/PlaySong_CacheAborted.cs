/*
 * Error state for an aborted cache that plays the announcer's abort clip on entry, sets fixed text
 * keys during Init, and returns to inactive on OK.
 */
using UnityEngine;

[HasSubStates]
public class PlaySong_CacheAborted : Common_ErrorBase<PlaySong_CacheAborted>
{	
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
		
		SubSystem<AudioMgr>.Instance.Announcer.Abort.Play();
	}
	
	public override void Init(StateMachine sm)
	{
		base.Init (sm);
		
		Configure("CACHE_ABORTED_TITLE", "CACHE_ABORTED_MSG");
	}
	
	protected override void ProcessOkPress() 
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
	}
}
