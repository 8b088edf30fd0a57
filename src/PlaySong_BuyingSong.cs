/*
 * Sends the purchase request for the current song and waits for its result. Entry hooks success
 * and failure handlers, logs the request and executes it. Whichever handler fires unhooks both and
 * moves to the succeeded or failed state. Exit unhooks again and clears the held song.
 */
using UnityEngine;

public class PlaySong_BuyingSong : State<PlaySong_BuyingSong>
{
    /// <summary>
    /// Song captured on entry. When it is non-null, the request handlers were attached, and
    /// ExitState relies on that.
    /// </summary>
    private Song mCurrentSong = null;

    public PlaySong_BuyingSong()
        : base()
    {
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        mCurrentSong = SubSystem<GameplayMgr>.Instance.CurrentSong;

        if (mCurrentSong != null)
        {
            // The handlers are attached before Execute, so a result raised during Execute is not
            // missed.
            SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestSucceeded += this.HandleBuySongSucceeded;
            SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestFailed += this.HandleBuySongFailed;

            //-- Log an event for the song purchase request.
            SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("BuySong").SetEventAction("Request").SetEventLabel(mCurrentSong.FileName).SetEventValue((long)mCurrentSong.RecordSortKey).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
            SubSystem<TransactionMgr>.Instance.BuySongRequest.Execute(mCurrentSong);
        }
        else
        {
            // With no current song nothing is requested, and the failed state is entered without
            // calling Configure.
            StateMachine.GotoState(PlaySong_BuySongFailed.Instance);
        }
    }

    public override void ExitState(StateBase nextState)
    {
        if (mCurrentSong != null)
        {
            // Removing a delegate that a handler already removed is a no-op in C#, so this second
            // unhook after a result is harmless.
            SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestSucceeded -= this.HandleBuySongSucceeded;
            SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestFailed -= this.HandleBuySongFailed;
        }

        //-- Clear the current not needed anymore.
        mCurrentSong = null;

        base.ExitState(nextState);
    }

    protected void HandleBuySongSucceeded(bool fromServer)
    {
        // Unhook the event handlers.
        SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestSucceeded -= this.HandleBuySongSucceeded;
        SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestFailed -= this.HandleBuySongFailed;

        StateMachine.GotoState(PlaySong_BuySongSucceeded.Instance);
    }
    protected void HandleBuySongFailed(int error, string errorCat, bool fromServer)
    {
        // Unhook the event handlers.
        SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestSucceeded -= this.HandleBuySongSucceeded;
        SubSystem<TransactionMgr>.Instance.BuySongRequest.OnRequestFailed -= this.HandleBuySongFailed;

        PlaySong_BuySongFailed.Instance.Configure(errorCat);

        StateMachine.GotoState(PlaySong_BuySongFailed.Instance);
    }
}
