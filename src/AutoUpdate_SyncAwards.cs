/// <summary>
/// Syncs awards with the server when the state is entered, then hands off to AutoUpdate_SyncSongs.
/// EnterState attaches both result handlers before calling Execute. ExitState detaches them, so a
/// result that arrives after the state is left no longer reaches these handlers.
/// </summary>
public class AutoUpdate_SyncAwards : State<AutoUpdate_SyncAwards>
{
    #region BaseState
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        SubSystem<AwardsMgr>.Instance.SyncAwardsRequest.OnRequestSucceeded += SyncServerAwardsRequest_OnRequestSucceeded;
        SubSystem<AwardsMgr>.Instance.SyncAwardsRequest.OnRequestFailed    += SyncServerAwardsRequest_OnRequestFailed;
        SubSystem<AwardsMgr>.Instance.SyncAwardsRequest.Execute(false);
    }

    private void SyncServerAwardsRequest_OnRequestSucceeded(bool bFromCache)
    {
        StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_SyncSongs>.Instance);
    }

    private void SyncServerAwardsRequest_OnRequestFailed(int errCode, string errMsg, bool bFatal)
    {
        // A fatal failure still advances to song sync, so a fatal award sync error does not stop
        // the update flow. A non-fatal one calls Execute again with true and stays in this state.
        if (bFatal)
        {
            StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_SyncSongs>.Instance);
        }
        else
        {
            SubSystem<AwardsMgr>.Instance.SyncAwardsRequest.Execute(true);
        }
    }

    public override void ExitState(StateBase nextState)
    {
        SubSystem<AwardsMgr>.Instance.SyncAwardsRequest.OnRequestSucceeded -= SyncServerAwardsRequest_OnRequestSucceeded;
        SubSystem<AwardsMgr>.Instance.SyncAwardsRequest.OnRequestFailed    -= SyncServerAwardsRequest_OnRequestFailed;
        base.ExitState(nextState);
    }
    #endregion
}
