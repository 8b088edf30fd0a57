/// <summary>
/// Asks the server whether the user must accept its terms of service. The answer goes to
/// OnDocumentRequired (the terms were received and must be shown), OnAlreadyAccepted, or
/// OnCheckFailed with the failure's key.
/// </summary>
public abstract class Common_CheckTermsOfService<T> : State<T> where T : Common_CheckTermsOfService<T>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		SubSystem<UserAccountMgr>.Instance.CheckTermsOfServiceRequest.OnRequestSucceeded += OnCheckSucceeded;
		SubSystem<UserAccountMgr>.Instance.CheckTermsOfServiceRequest.OnRequestFailed += OnCheckRequestFailed;
		SubSystem<UserAccountMgr>.Instance.CheckTermsOfServiceRequest.Execute();
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<UserAccountMgr>.Instance.CheckTermsOfServiceRequest.OnRequestSucceeded -= OnCheckSucceeded;
		SubSystem<UserAccountMgr>.Instance.CheckTermsOfServiceRequest.OnRequestFailed -= OnCheckRequestFailed;

		base.ExitState(nextState);
	}

	void OnCheckSucceeded(bool fromCache)
	{
		OnDocumentRequired();
	}

	void OnCheckRequestFailed(int errorCode, string reasonKey, bool fromCache)
	{
		if (errorCode == (int)UserAccountMgr.CheckTermsOfServiceWebRequest.CheckTermsOfServiceReason.NoActionRequired)
		{
			OnAlreadyAccepted();
		}
		else
		{
			OnCheckFailed(reasonKey);
		}
	}

	protected abstract void OnDocumentRequired();
	protected abstract void OnAlreadyAccepted();
	protected abstract void OnCheckFailed(string errorCode);
}
