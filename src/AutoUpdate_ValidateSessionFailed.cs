/// <summary>
/// Error state for a failed session validation, shown under a fixed title key; OK runs the base
/// handling and returns to the login state.
/// </summary>
public class AutoUpdate_ValidateSessionFailed : Common_ErrorBase<AutoUpdate_ValidateSessionFailed>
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
				base.Configure ("VALIDATE_SESSION_FAILED_TITLE",  reasonKey);
		}
	
}
