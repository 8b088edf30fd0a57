/// <summary>
/// Attempts to add a friend.
/// </summary>
public class AccountSettings_AddingFriend : State<AccountSettings_AddingFriend>
{
	//--------------------------------------------------------------------------
	//
	// Variables
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

	protected string	friendIdentifier;

	//--------------------------------------------------------------------------
	//
	// Methods
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Public
	//------------------------------------------------------------------------

	public void Configure(string friendUsernameOrEmail)
	{
		//#---<< Setting the Username or Email of the Friend you are adding >>---
		this.friendIdentifier	= friendUsernameOrEmail;
	}

	/// <summary>
	/// Handlers are attached before Execute so a result raised during Execute itself still reaches
	/// this state.
	/// </summary>
	public override void EnterState(StateBase priorState)
	{
		base.EnterState( priorState );
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded	+= OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed		+= OnAddFriendFailed;
		// Sends whatever Configure last stored; the field keeps its value between visits, so
		// Configure must be called before each entry.
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.Execute( this.friendIdentifier );
	}


	public override void ExitState(StateBase nextState)
	{
		// Also removes the handlers when leaving by a path where neither result arrived, so a late
		// result cannot change state from elsewhere.
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded	-= OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed		-= OnAddFriendFailed;
		base.ExitState( nextState );
	}

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

	protected void OnAddFriendSucceeded(bool isCached)
	{
		// Detaching before the transition keeps the handler from running again for this request;
		// ExitState's removal then has nothing left to remove.
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded	-= OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed		-= OnAddFriendFailed;
		// The profile sync is started but not awaited; the success state is entered immediately
		// afterwards.
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.Execute();
		StateMachine.GotoState( State<AccountSettings_AddFriendSucceeded>.Instance );
	}

	protected void OnAddFriendFailed(int errorCode, string errorMsg, bool isCached)
	{
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded	-= OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed		-= OnAddFriendFailed;
		// Only errorMsg is forwarded to the failure state; errorCode and isCached are not used.
		State<AccountSettings_AddFriendFailed>.Instance.Configure( errorMsg );
		StateMachine.GotoState( State<AccountSettings_AddFriendFailed>.Instance );
	}
}
