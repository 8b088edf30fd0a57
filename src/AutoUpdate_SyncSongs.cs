/// <summary>
/// Syncs the song library when the state is entered, showing localized sync title and message text,
/// and also triggers ads at entry. A sync success moves to AutoUpdate_CacheSongs and a failure
/// moves to AutoUpdate_SyncSongsFailed. Each handler detaches both handlers itself before changing
/// state. ExitState detaches them again, which C# treats as a no-op once they are already removed.
/// </summary>
public class AutoUpdate_SyncSongs : State<AutoUpdate_SyncSongs>
{
	#region Interface


	public Label2 LblTitle;

	public Label2 LblMessage;

	public Label2 LblSubAction;

	#endregion


	#region BaseState

	public override void Init(StateMachine sm)
    {
        base.Init(sm);
        this.LblTitle = new Label2(delegate { return Localize.GetText("AUTO_UPDATE_SYNC_TITLE"); });
	    this.LblMessage = new Label2(delegate { return Localize.GetText("AUTO_UPDATE_SYNC_MSG"); });
	    // The delegate returns string.Empty, so this label shows no text.
	    this.LblSubAction = new Label2(delegate { return string.Empty; });
    }

public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        SubSystem<LibraryMgr>.Instance.OnSyncSucceeded += this.OnSongSyncSucceeded;
	    SubSystem<LibraryMgr>.Instance.OnSyncFailed += this.OnSongSyncFailed;
	    SubSystem<LibraryMgr>.Instance.Sync();
	    SubSystem<AdsMgr>.Instance.TriggerAds("AutoUpdate_SyncSongs.EnterState", true, false);
    }

    public override void ExitState(StateBase nextState)
    {
        // AbortCacheAllContent is called on every exit, whatever the next state is.
        SubSystem<LibraryMgr>.Instance.AbortCacheAllContent();
        SubSystem<LibraryMgr>.Instance.OnSyncSucceeded -= this.OnSongSyncSucceeded;
        SubSystem<LibraryMgr>.Instance.OnSyncFailed -= this.OnSongSyncFailed;
        base.ExitState(nextState);
    }

    protected void OnSongSyncSucceeded()
    {
        SubSystem<LibraryMgr>.Instance.OnSyncSucceeded -= this.OnSongSyncSucceeded;
        SubSystem<LibraryMgr>.Instance.OnSyncFailed -= this.OnSongSyncFailed;
        StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_CacheSongs>.Instance);
    }

    protected void OnSongSyncFailed(string errMsg)
    {
        SubSystem<LibraryMgr>.Instance.OnSyncSucceeded -= this.OnSongSyncSucceeded;
        SubSystem<LibraryMgr>.Instance.OnSyncFailed -= this.OnSongSyncFailed;
        StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_SyncSongsFailed>.Instance);
    }
    #endregion

}
