/// <summary>
/// Asks the server whether the saved e-mail, user name and password would be accepted for a new
/// account; the answer goes to OnCredentialsValid or OnCheckFailed with the failure's key.
/// </summary>
public abstract class Common_CheckNewAccountCredentials<T> : State<T> where T : Common_CheckNewAccountCredentials<T>
{
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		string email = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true);
		string username = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_username", string.Empty, true);
		string password = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_password", string.Empty, true);

		SubSystem<UserAccountMgr>.Instance.CheckNewAccountCredentialsRequest.OnRequestSucceeded += OnCheckSucceeded;
		SubSystem<UserAccountMgr>.Instance.CheckNewAccountCredentialsRequest.OnRequestFailed += OnCheckRequestFailed;
		SubSystem<UserAccountMgr>.Instance.CheckNewAccountCredentialsRequest.Execute(email, username, password);
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<UserAccountMgr>.Instance.CheckNewAccountCredentialsRequest.OnRequestSucceeded -= OnCheckSucceeded;
		SubSystem<UserAccountMgr>.Instance.CheckNewAccountCredentialsRequest.OnRequestFailed -= OnCheckRequestFailed;

		base.ExitState(nextState);
	}

	void OnCheckSucceeded(bool fromCache)
	{
		OnCredentialsValid();
	}

	void OnCheckRequestFailed(int errorCode, string reasonKey, bool fromCache)
	{
		OnCheckFailed(reasonKey);
	}

	protected abstract void OnCredentialsValid();
	protected abstract void OnCheckFailed(string errorCode);
}
