/// <summary>
/// Sends the user's acceptance of the terms of service last received; the answer goes to
/// OnTermsRequestSucceeded or OnTermsRequestFailed with the failure's key.
/// </summary>
public abstract class Common_AcceptTermsOfService<T> : State<T> where T : Common_AcceptTermsOfService<T>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		SubSystem<UserAccountMgr>.Instance.AcceptTermsOfServiceRequest.OnRequestSucceeded += OnAcceptSucceeded;
		SubSystem<UserAccountMgr>.Instance.AcceptTermsOfServiceRequest.OnRequestFailed += OnAcceptRequestFailed;
		SubSystem<UserAccountMgr>.Instance.AcceptTermsOfServiceRequest.Execute();
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<UserAccountMgr>.Instance.AcceptTermsOfServiceRequest.OnRequestSucceeded -= OnAcceptSucceeded;
		SubSystem<UserAccountMgr>.Instance.AcceptTermsOfServiceRequest.OnRequestFailed -= OnAcceptRequestFailed;

		base.ExitState(nextState);
	}

	void OnAcceptSucceeded(bool fromCache)
	{
		OnTermsRequestSucceeded();
	}

	void OnAcceptRequestFailed(int errorCode, string reasonKey, bool fromCache)
	{
		OnTermsRequestFailed(reasonKey);
	}

	protected abstract void OnTermsRequestSucceeded();
	protected abstract void OnTermsRequestFailed(string errorMessage);
}
