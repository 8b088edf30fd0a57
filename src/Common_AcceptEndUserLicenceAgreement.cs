/// <summary>
/// Sends the user's acceptance of the licence agreement last received; the answer goes to
/// OnAccepted or OnAcceptFailed with the failure's key.
/// </summary>
public abstract class Common_AcceptEndUserLicenceAgreement<T> : State<T> where T : Common_AcceptEndUserLicenceAgreement<T>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		SubSystem<UserAccountMgr>.Instance.AcceptEndUserLicenceAgreementRequest.OnRequestSucceeded += OnAcceptSucceeded;
		SubSystem<UserAccountMgr>.Instance.AcceptEndUserLicenceAgreementRequest.OnRequestFailed += OnAcceptRequestFailed;
		SubSystem<UserAccountMgr>.Instance.AcceptEndUserLicenceAgreementRequest.Execute();
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<UserAccountMgr>.Instance.AcceptEndUserLicenceAgreementRequest.OnRequestSucceeded -= OnAcceptSucceeded;
		SubSystem<UserAccountMgr>.Instance.AcceptEndUserLicenceAgreementRequest.OnRequestFailed -= OnAcceptRequestFailed;

		base.ExitState(nextState);
	}

	void OnAcceptSucceeded(bool fromCache)
	{
		OnAccepted();
	}

	void OnAcceptRequestFailed(int errorCode, string reasonKey, bool fromCache)
	{
		OnAcceptFailed(reasonKey);
	}

	protected abstract void OnAccepted();
	protected abstract void OnAcceptFailed(string value);
}
