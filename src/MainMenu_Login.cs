/// <summary>
/// Login form of the account panel. It sends the login itself: success leads to
/// MainMenu_LoginSucceeded, a failure leaves the form open for another try.
/// </summary>
public class MainMenu_Login : Common_LoginBase<MainMenu_Login>
{
	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		this.AllowPasswordRecovery = false;
	}

	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		this.Email = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true);
	}

	public override void ExitState(StateBase nextState)
	{
		// Both handlers are removed in case a request is still pending, so its answer cannot move
		// a state that was already left.
		SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestSucceeded -= OnLoginSucceeded;
		SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestFailed -= OnLoginFailed;

		base.ExitState(nextState);
	}

	protected override void HandleLogin()
	{
		base.HandleLogin();

		// The handlers are added on every attempt, and OnLoginFailed removes them, so a retry does
		// not subscribe twice.
		SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestSucceeded += OnLoginSucceeded;
		SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestFailed += OnLoginFailed;
		SubSystem<UserAccountMgr>.Instance.SetCredentials(this.Email, this.Password);
		SubSystem<UserAccountMgr>.Instance.LoginRequest.Execute();
	}

	protected override void HandleNewAccount()
	{
		base.HandleNewAccount();
		this.StateMachine.GotoState(State<MainMenu_NewAccount>.Instance);
	}

	protected override void OnBackPressed()
	{
		this.StateMachine.GotoState(State<MainMenu_Guest>.Instance);
	}

	void OnLoginSucceeded(bool fromCache)
	{
		this.StateMachine.GotoState(State<MainMenu_LoginSucceeded>.Instance);
	}

	void OnLoginFailed(int errorCode, string reasonKey, bool fromCache)
	{
		SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestSucceeded -= OnLoginSucceeded;
		SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestFailed -= OnLoginFailed;

		this.SetInputsEnabled(true);
	}
}
