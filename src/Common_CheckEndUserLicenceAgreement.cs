/// <summary>
/// Asks the server whether the user must accept its licence agreement. The answer goes to
/// OnDocumentRequired (the agreement was received and must be shown), OnAlreadyAccepted, or
/// OnCheckFailed with the failure's key.
/// </summary>
public abstract class Common_CheckEndUserLicenceAgreement<T> : State<T> where T : Common_CheckEndUserLicenceAgreement<T>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		SubSystem<UserAccountMgr>.Instance.CheckEndUserLicenceAgreementRequest.OnRequestSucceeded += OnCheckSucceeded;
		SubSystem<UserAccountMgr>.Instance.CheckEndUserLicenceAgreementRequest.OnRequestFailed += OnCheckRequestFailed;
		SubSystem<UserAccountMgr>.Instance.CheckEndUserLicenceAgreementRequest.Execute();
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<UserAccountMgr>.Instance.CheckEndUserLicenceAgreementRequest.OnRequestSucceeded -= OnCheckSucceeded;
		SubSystem<UserAccountMgr>.Instance.CheckEndUserLicenceAgreementRequest.OnRequestFailed -= OnCheckRequestFailed;

		base.ExitState(nextState);
	}

	void OnCheckSucceeded(bool fromCache)
	{
		OnDocumentRequired();
	}

	void OnCheckRequestFailed(int errorCode, string reasonKey, bool fromCache)
	{
		if (errorCode == (int)UserAccountMgr.CheckEndUserLicenceAgreementWebRequest.CheckEndUserLicenceAgreementReason.NoActionRequired)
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
