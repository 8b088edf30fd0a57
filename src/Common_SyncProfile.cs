/*
 * Waiting screen that runs the profile sync request while it is active. Entering subscribes to the
 * request's success and failure events and then executes it with the country code. Both handlers,
 * and leaving the state, unsubscribe, so a late result is not delivered to this state after it has
 * moved on. A subclass that overrides a handler keeps that unsubscription only by calling base,
 * and it may supply a different country code.
 */
using UnityEngine;

public class Common_SyncProfile<T> : State<T> where T : Common_SyncProfile<T>
{
	#region Fields

	public Label2 LblTitle;
	public Label2 LblMessage;

	#endregion	// Fields



	#region State

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		this.LblTitle = new Label2(() => Localize.GetText("AUTO_UPDATE_AUTHENTICATE_TITLE"));
		this.LblMessage = new Label2(() => Localize.GetText("AUTO_UPDATE_AUTHENTICATE_MSG"));
	}

	public override void EnterState(StateBase priorState) 
	{
		base.EnterState(priorState);

		// The handlers are attached before Execute so that a result reported during the call still
		// reaches them.
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestSucceeded += this.OnSyncProfileRequestSucceeded;
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestFailed += this.OnSyncFailed;
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.Execute(GetCountryCode());
	}

	public override void ExitState(StateBase nextState)
	{
		// Leaving the state also aborts any library content caching in progress.
		SubSystem<LibraryMgr>.Instance.AbortCacheAllContent();

		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestSucceeded -= this.OnSyncProfileRequestSucceeded;
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestFailed -= this.OnSyncFailed;

		base.ExitState(nextState);
	}

	protected virtual void OnSyncProfileRequestSucceeded(bool requestCached)
	{
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestSucceeded -= this.OnSyncProfileRequestSucceeded;
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestFailed -= this.OnSyncFailed;
	}

	protected virtual void OnSyncFailed(int responsecode, string responsemessage, bool requestCached)
	{
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestSucceeded -= this.OnSyncProfileRequestSucceeded;
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.OnRequestFailed -= this.OnSyncFailed;
	}

	protected virtual Country.Code GetCountryCode()
	{ 
		return SubSystem<UserAccountMgr>.Instance.CountryCode;
	}
	#endregion	// State
}
