/*
 * Runs the account agreements check and waits for account settings to close before choosing the
 * next step. The close handler is attached before the check is requested and detached on exit. On
 * close, guests go to account setup and everyone else goes on to profile sync.
 */
using UnityEngine;

public class AutoUpdate_CheckAgreements : State<AutoUpdate_CheckAgreements>
{
	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);
		
		// Register for the AccountSettings closing events
		AccountSettings.Instance.OnAccountSettingsClosed += OnAccountSettingsClosed;
		
		// Request the agreements check
		AccountSettings.Instance.RequestCheckAgreements();
	}
	
	public override void ExitState (StateBase nextState)
	{
		// Deregister from the AccountSettings closing event
		AccountSettings.Instance.OnAccountSettingsClosed -= OnAccountSettingsClosed;
		
		base.ExitState (nextState);
	}
	
	private void OnAccountSettingsClosed()
	{
		// Guest status is read at close time, so changes made inside account settings decide the
		// route.
		if (SubSystem<UserAccountMgr>.Instance.IsGuest)
		{
			StateMachine.GotoState(State<AutoUpdate_AccountSetup>.Instance);
		}
		else
		{
			StateMachine.GotoState(State<AutoUpdate_SyncProfile>.Instance);
		}
	}
}
