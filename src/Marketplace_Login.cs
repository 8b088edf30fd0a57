/*
 * The marketplace's login screen, built on the shared login base. It prefills the email stored in
 * the system data store and sends login, password recovery and new-account actions to the matching
 * marketplace states. Back returns to the login-required state.
 */
using UnityEngine;

public class Marketplace_Login : Common_LoginBase<Marketplace_Login>
{
	public Marketplace_Login() : base() {}

	public override void Init(StateMachine sm)
	{
		base.Init (sm);
		
		//
		// Register a mash gesture that opens account creation.
		//
		
		MashButtonRegistry.RegisterMashButton(HandleNewAccount, 0f, 5f, 0.5f, 2f);
	}
	
	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);
		
		// When no email has been stored, the field starts with an empty string.
		Email = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true);
	}
		
	//
	// Login
	//
	protected override void HandleLogin()
	{
		base.HandleLogin();
		StateMachine.GotoState(State<Marketplace_LoggingIn>.Instance);
	}
	    
	//
	// Reset Password
	//
	protected override void HandleRecoverPassword()
	{
		base.HandleRecoverPassword();
		StateMachine.GotoState(State<Marketplace_RecoverPassword>.Instance);
	}
	
	//
	// Back
	//
	protected override void OnBackPressed()
	{
		StateMachine.GotoState(State<Marketplace_RequireLogin>.Instance);
	}
	    
	//
	// Create Account
	//
	protected override void HandleNewAccount()
	{
		base.HandleNewAccount ();
		StateMachine.GotoState(State<Marketplace_NewAccount>.Instance);
	}
}
