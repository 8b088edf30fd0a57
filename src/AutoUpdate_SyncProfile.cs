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

		// No connection, no server, server closed and guest account skip the error screen and continue to info sync.
		switch (reasonId) {
		case (int)UserAccountMgr.SyncProfileWebRequest.SyncProfileFailedReason.NoConnection:
		case (int)UserAccountMgr.SyncProfileWebRequest.SyncProfileFailedReason.NoServer:
		case (int)UserAccountMgr.SyncProfileWebRequest.SyncProfileFailedReason.ServerClosed:
		case (int)UserAccountMgr.SyncProfileWebRequest.SyncProfileFailedReason.GuestAccountNotAllowed:
			StateMachine.GotoState (State<AutoUpdate_SyncInfo>.Instance);
			break;
		// An invalid session sends the player straight back to login.
		case (int)UserAccountMgr.SyncProfileWebRequest.SyncProfileFailedReason.SessionInvalid:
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
