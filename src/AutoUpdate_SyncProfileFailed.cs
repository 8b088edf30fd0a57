/// <summary>
/// Error state titled for a failed profile sync; pressing OK runs the base handling and then moves
/// to the login state.
/// </summary>
public class AutoUpdate_SyncProfileFailed : Common_ErrorBase<AutoUpdate_SyncProfileFailed>
{
		#region State overrides

		protected override void ProcessOkPress ()
		{
		base.ProcessOkPress();		
			StateMachine.GotoState (State<AutoUpdate_Login>.Instance);
		}
		#endregion

		public void Configure (string  reasonKey)
		{
				// The title key is fixed here; only the reason key changes from one failure to the
				// next.
				base.Configure ("SYNC_PROFILE_FAILED_TITLE", reasonKey);
		}
	
}
