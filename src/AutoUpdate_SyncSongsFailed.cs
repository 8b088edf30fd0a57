/// <summary>
/// Error state for a failed song sync; OK runs the base handling and moves on to the finished
/// state, not back to a sync step.
/// </summary>
public class AutoUpdate_SyncSongsFailed : Common_ErrorBase<AutoUpdate_SyncSongsFailed>
{
		#region State overrides

		protected override void ProcessOkPress ()
		{
		base.ProcessOkPress();
			StateMachine.GotoState (State<AutoUpdate_Finished>.Instance);
		}
		#endregion

		public void Configure (string  reasonKey)
		{
				base.Configure ("SYNC_SONGS_FAILED_TITLE", reasonKey);
		}
	
}
