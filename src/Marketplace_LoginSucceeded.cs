/*
 * Shows the login-succeeded screen; the registered mash button's OK jumps to the target state that
 * RequireLogin recorded.
 */
using UnityEngine;

public class Marketplace_LoginSucceeded : State<Marketplace_LoginSucceeded> 
{
	public override void Init(StateMachine sm)
	{
		base.Init(sm);				
		MashButtonRegistry.RegisterMashButton(ChooseOK, 0, 5, 0.5f, 2);
	}

	public void ChooseOK()
	{
		this.StateMachine.GotoState(State<Marketplace_RequireLogin>.Instance.LoginSuccessTargetState);
	}
}
