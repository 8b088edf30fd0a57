/*
 * Login gate for the marketplace: a message plus new-account and existing-account buttons, each
 * asking AccountSettings to open the matching flow and then handing off to WaitForAccountSettings.
 * The state that sent the player here is kept in LoginSuccessTargetState, which LoginSucceeded and
 * WaitForAccountSettings read to resume once the player is signed in, while back leads to the
 * offers screen.
 */
using UnityEngine;

public class Marketplace_RequireLogin : Common_Back<Marketplace_RequireLogin> 
{
	public Label2 LblMessage;
	public Btn BtnExistingAccount;
	public Btn BtnNewAccount;
	StateBase loginSuccessTargetState;
	public StateBase LoginSuccessTargetState {
		get {
			return loginSuccessTargetState;
		}
		// Only this class or a subclass can write it, and EnterState is where this class does.
		protected set {
			loginSuccessTargetState = value;
		}
	}

	public override void Init(StateMachine sm)
	{
		base.Init(sm);		
		LblMessage = new Label2(()=>{
			return Localize.GetText("REQUIRE_LOGIN_MSG");
		});
		
		BtnNewAccount = new Btn(new Label2(() =>
			{
				return Localize.GetText("NEW_ACCOUNT_BTN");
			}), ChooseNewAccount);
		
		BtnExistingAccount= new Btn(new Label2(() =>
			{
				return Localize.GetText("EXISTING_ACCOUNT_BTN");
			}), OnExistingAccountPressed);
	}

	public override void EnterState(StateBase priorState)
	{
		// Records the state that asked for login; LoginSucceeded and WaitForAccountSettings go
		// back to it once the player is signed in. Asked again after a closed form, a failure or
		// the login screens, it keeps it.
		if (priorState != State<Marketplace_WaitForAccountSettings>.Instance && priorState != State<Marketplace_LoginFailed>.Instance
			&& priorState != State<Marketplace_CreateAccountFailed>.Instance && priorState != State<Marketplace_Login>.Instance
			&& priorState != State<Marketplace_RecoverPassword>.Instance)
			LoginSuccessTargetState = priorState;
		base.EnterState(priorState);
	}
	
	void ChooseNewAccount(Btn btn)
	{
		bool request = AccountSettings.Instance.RequestCreateNewAccount();
		// The move to the wait state does not depend on the request's result; the player returns
		// here only when AccountSettings raises its closed event.
		StateMachine.GotoState(State<Marketplace_WaitForAccountSettings>.Instance);
	}

	protected void OnExistingAccountPressed(Btn btn)
	{
		bool request = AccountSettings.Instance.RequestLoginExistingAccount();
		StateMachine.GotoState(State<Marketplace_WaitForAccountSettings>.Instance);
	}

	protected override void OnBackPressed()
	{
		this.StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
	}
}
