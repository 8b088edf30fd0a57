public class AutoUpdate_SyncProfile : Common_SyncProfile<AutoUpdate_SyncProfile>
{
	#region implemented abstract members of Common_SyncProfile

	protected override void OnSyncProfileRequestSucceeded (bool updated)
	{		
		base.OnSyncProfileRequestSucceeded (updated);

		StateMachine.GotoState (State<AutoUpdate_SyncInfo>.Instance);
	}
	
	protected override void OnSyncFailed (int reasonId, string reasonStr, bool internalError)
	{
		base.OnSyncFailed(reasonId, reasonStr, internalError);

		// Reason codes 2, 3, 4 and 13 skip the error screen and continue to info sync.
		switch (reasonId) {
		case 2:
		case 3:
		case 4:
		case 13:
			StateMachine.GotoState (State<AutoUpdate_SyncInfo>.Instance);
			break;
		// Reason 8 sends the player straight back to login.
		case 8:
			StateMachine.GotoState (State<AutoUpdate_Login>.Instance);
			break;
		// Any other code shows the profile error screen, passing the reason string as its text
		// key.
		default:
			State<AutoUpdate_SyncProfileFailed>.Instance.Configure (reasonStr);
			StateMachine.GotoState (State<AutoUpdate_SyncProfileFailed>.Instance);
			break;
		}
	}

	#endregion
	
}
