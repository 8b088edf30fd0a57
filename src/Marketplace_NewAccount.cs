using UnityEngine;

public class Marketplace_NewAccount : Common_CreateAccountBase<Marketplace_NewAccount> {
	StateBase PriorState;
	public override void OnRegister(Btn btn)
	{
		base.OnRegister(btn);
		this.StateMachine.GotoState(State<Marketplace_CreatingAccount>.Instance);
	}

	protected override void OnBackPressed()
	{
		this.StateMachine.GotoState(PriorState);		
	}

	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
		// Remembered here so OnBackPressed returns to the state this screen was entered from.
		PriorState = priorState;
	}
}
