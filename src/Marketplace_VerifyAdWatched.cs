/// <summary>
/// Asks UserAccountMgr to verify that an ad was watched: entry subscribes to the request's success
/// and failure events and executes it, and whichever event fires unsubscribes both handlers before
/// moving on. Success leads to VerifyAdWatchedSucceeded, while failure passes the error message to
/// WatchAdFailed through Configure before switching. ExitState removes the handlers as well, so
/// leaving by any other path does not leave them attached.
/// </summary>
public class Marketplace_VerifyAdWatched : State<Marketplace_VerifyAdWatched>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestSucceeded += OnVerifySucceeded;
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestFailed += OnFailed;				
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.Execute();
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestSucceeded -= OnVerifySucceeded;
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestFailed -= OnFailed;
		base.ExitState(nextState);
	}

	protected virtual void OnVerifySucceeded(bool success)
	{
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestSucceeded -= OnVerifySucceeded;
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestFailed -= OnFailed;
		this.StateMachine.GotoState(State<Marketplace_VerifyAdWatchedSucceeded>.Instance);
	}

	protected virtual void OnFailed(int errorCode, string errorMsg, bool needsRefresh)
	{
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestSucceeded -= OnVerifySucceeded;
		SubSystem<UserAccountMgr>.Instance.VerifyAdWatchedRequest.OnRequestFailed -= OnFailed;
		State<Marketplace_WatchAdFailed>.Instance.Configure(errorMsg);
		this.StateMachine.GotoState(State<Marketplace_WatchAdFailed>.Instance);
	}
}
