/*
 * Waits while the account settings form is open, listening only between entry and exit; on close,
 * a player still a guest goes back to RequireLogin, and others go to its recorded target state.
 */
using UnityEngine;

public class Marketplace_WaitForAccountSettings : State<Marketplace_WaitForAccountSettings> 
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
		AccountSettings.Instance.OnAccountSettingsClosed += OnAccountSettingClosed;
	}
	
	public override void ExitState(StateBase nextState)
	{
		AccountSettings.Instance.OnAccountSettingsClosed -= OnAccountSettingClosed;
		base.ExitState(nextState);
	}

	void OnAccountSettingClosed()
	{
		if(SubSystem<UserAccountMgr>.Instance.IsGuest)
			this.StateMachine.GotoState(State<Marketplace_RequireLogin>.Instance);
		else
			this.StateMachine.GotoState(State<Marketplace_RequireLogin>.Instance.LoginSuccessTargetState); 
	}

}
