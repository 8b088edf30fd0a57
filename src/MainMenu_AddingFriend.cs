/*
 * Sends an add-friend request for an identifier set beforehand, waits in this state for the
 * outcome, then moves to the success or failure state. Configure must be called before the state
 * is entered, since EnterState executes the request with the stored FriendIdentifier. Handlers are
 * attached on entry and detached in each callback and again in ExitState. This way a request that
 * completes after the state is left does not drive its transitions.
 */
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu_AddingFriend : State<MainMenu_AddingFriend>
{
	/*========================================================================================================*/
	protected string FriendIdentifier;

	/*--------------------------------------------------------------------------------------------------------*/
	public MainMenu_AddingFriend()
	{
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public void Configure(string friendUsernameOrEmail)
	{
		this.FriendIdentifier = friendUsernameOrEmail;
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		// Handlers are attached before Execute, so a result reported during the call itself is
		// still caught.
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded += OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed += OnAddFriendFailed;

		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.Execute(this.FriendIdentifier);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public override void ExitState(StateBase nextState)
	{
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded -= OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed -= OnAddFriendFailed;

		base.ExitState(nextState);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	protected void OnAddFriendSucceeded(bool fromCache)
	{
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded -= OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed -= OnAddFriendFailed;

		// A profile sync is started after a successful add, and the state moves on without waiting
		// for it.
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.Execute();
		this.StateMachine.GotoState(State<MainMenu_AddFriendSucceeded>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	protected void OnAddFriendFailed(int httpStatusCode, string reason, bool fromCache)
	{
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestSucceeded -= OnAddFriendSucceeded;
		SubSystem<UserAccountMgr>.Instance.AddFriendRequest.OnRequestFailed -= OnAddFriendFailed;

		// The reason is handed over before GotoState so the failure state already holds it when
		// entered; the HTTP status code is not passed on.
		State<MainMenu_AddFriendFailed>.Instance.Configure(reason);
		this.StateMachine.GotoState(State<MainMenu_AddFriendFailed>.Instance);
	}
}
