/// <summary>
/// Error state for a failed info sync: on OK it runs the base handling, calls Configure(true) on
/// the info-sync state, then returns to that state.
/// </summary>
public class AutoUpdate_SyncInfoFailed : Common_ErrorBase<AutoUpdate_SyncInfoFailed>
{
		#region State overrides

		protected override void ProcessOkPress ()
		{
		base.ProcessOkPress();
		 State<AutoUpdate_SyncInfo>.Instance.Configure (true);
		StateMachine.GotoState (State<AutoUpdate_SyncInfo>.Instance);
		}
		#endregion

		public void Configure (string  reasonKey)
		{
				base.Configure ("AUTO_UPDATE_AUTHENTICATE_TITLE",  reasonKey);
		}
	
}
