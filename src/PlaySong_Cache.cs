/*
 * Drives the download-and-cache screen for the current song. Entering hooks LibraryMgr cache
 * events and asks LibraryMgr to cache all content of that one song. The labels and progress
 * properties read live values from LibraryMgr and from this state's fields. Per-song start and
 * finish events set and clear the title shown with the current phase. Completion returns to
 * validation, a full abort goes to the aborted state, and a false return from the cache call goes
 * to the failed state. Leaving requests ads and unhooks every event.
 */
using UnityEngine;

public class PlaySong_Cache : State<PlaySong_Cache>
{
    public Label2 LblTitle;
    public Label2 LblMessage;
    protected string CachingSongTitle = string.Empty;
    /// <summary>
    /// Appends a phase name to the title of the song being cached. For example, during
    /// CacheChartHard a title T yields "T - Hard Chart", and a phase not listed adds nothing.
    /// </summary>
    protected string CachePhaseSuffix
    {
        get
        {
            string text = string.Empty;

            switch (SubSystem<LibraryMgr>.Instance.CurrentCacheAllContentPhase)
            {
                case LibraryMgr.CacheAllContentPhase.CacheHeader:
                    text = " - Preview";
                    break;
                case LibraryMgr.CacheAllContentPhase.CacheSource:
                    text = " - Song";
                    break;
                case LibraryMgr.CacheAllContentPhase.CacheChartEasy:
                    text = " - Easy Chart";
                    break;
                case LibraryMgr.CacheAllContentPhase.CacheChartHard:
                    text = " - Hard Chart";
                    break;
                case LibraryMgr.CacheAllContentPhase.CacheChartMaster:
                    text = " - Master Chart";
                    break;
                case LibraryMgr.CacheAllContentPhase.CacheChartWild:
                    text = " - Wild Chart";
                    break;
            }

            return CachingSongTitle + text;
        }
    }
    public Label2 LblSubAction;
    public Label2 LblAbort;
    public Btn BtnAbort;

    protected bool IsCacheActive = false;
    protected bool IsAbortRequested = false;

    protected Song mCurrentSong = null;
    protected Chart mCurrentChart = null;

    /// <summary>
    /// Both progress values are read from LibraryMgr on each access; nothing is stored here.
    /// </summary>
    public float CacheProgressValue
    {
        get
        {
            return SubSystem<LibraryMgr>.Instance.CacheAllProgress;
        }
    }

    public float CacheProgressMax
    {
        get
        {
            return SubSystem<LibraryMgr>.Instance.CacheAllChartProgress;
        }
    }

    public PlaySong_Cache()
        : base()
    {
    }
    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        // Labels take delegates rather than fixed strings, so text that depends on
        // CachePhaseSuffix or IsAbortRequested follows those values whenever the delegate is
        // called.
        LblTitle = new Label2(delegate() { return Localize.GetText("CACHE_SONG_TITLE"); });
        LblMessage = new Label2(delegate() { return Localize.GetText("CACHE_SONG_MSG"); });
        LblSubAction = new Label2(delegate() { return Localize.GetText("AUTO_UPDATE_CACHE_SONG_PREVIEW").Replace("{1}", CachePhaseSuffix); });
        LblAbort = new Label2(delegate() { return (IsAbortRequested ? Localize.GetText("ABORT_BTN") : string.Empty); });
        BtnAbort = new Btn(new Label2(delegate() { return Localize.GetText("ABORT_BTN"); }), OnAbort);
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        //-- Hook into the Song cache event handler.
        SubSystem<LibraryMgr>.Instance.OnStartCacheSongAllContent += this.SetCachingSongTitle;
        SubSystem<LibraryMgr>.Instance.OnFinishCacheSongAllContent += this.ClearCachingSongTitle;
        SubSystem<LibraryMgr>.Instance.OnFinishedCacheAllSongsAllContent += this.HandleCacheAllComplete;
        SubSystem<LibraryMgr>.Instance.OnFullyAbortedCacheAllContent += this.OnContentCacheAborted;

        bool failed = false;

        mCurrentSong = null;
        mCurrentChart = null;

        // Flags and the abort button are reset on every entry, because a previous visit may have
        // left the button hidden and the abort flag set.
        IsCacheActive = true;
        BtnAbort.Enabled = true;
        BtnAbort.Hidden = false;

        IsAbortRequested = false;

        mCurrentSong = SubSystem<GameplayMgr>.Instance.CurrentSong;

        if (mCurrentSong != null)
        {
            mCurrentChart = SubSystem<GameplayMgr>.Instance.CurrentChart;

            // The content is cached as a one-element song array. A false return sends the user to
            // the failed state right away.
            if (!SubSystem<LibraryMgr>.Instance.CacheAllContnet(new Song[] { mCurrentSong }))
            {
                StateMachine.GotoState(PlaySong_CacheFailed.Instance);
            }
        }
        else
        {
            failed = true;
        }

        if (failed)
        {
            StateMachine.GotoState(PlaySong_CacheFailed.Instance);
        }
    }

    protected void SetCachingSongTitle(string message)
    {
        CachingSongTitle = message;
    }
    /// <summary>
    /// Clearing on each per-song finish leaves the suffix without a title until the next song
    /// starts.
    /// </summary>
    protected void ClearCachingSongTitle(string message)
    {
        CachingSongTitle = string.Empty;
    }

    protected void HandleCacheAllComplete()
    {
        SubSystem<AudioMgr>.Instance.Announcer.DownloadComplete.Play();
        StateMachine.GotoState(PlaySong_Validate.Instance);
    }
    protected void OnContentCacheAborted()
    {
        StateMachine.GotoState(PlaySong_CacheAborted.Instance);
    }

    public override void ExitState(StateBase nextState)
    {
        SubSystem<AdsMgr>.Instance.TriggerAds("PlaySong_Cache.EnterState", true, false);

        //-- Remove the cache event handler.
        SubSystem<LibraryMgr>.Instance.OnStartCacheSongAllContent -= this.SetCachingSongTitle;
        SubSystem<LibraryMgr>.Instance.OnFinishCacheSongAllContent -= this.ClearCachingSongTitle;
        SubSystem<LibraryMgr>.Instance.OnFinishedCacheAllSongsAllContent -= this.HandleCacheAllComplete;
        SubSystem<LibraryMgr>.Instance.OnFullyAbortedCacheAllContent -= this.OnContentCacheAborted;

        base.ExitState(nextState);
    }

    public void OnAbort(Btn btn)
    {
        // The flag makes repeated presses do nothing. The abort itself completes only when
        // LibraryMgr raises its fully-aborted event.
        if (!IsAbortRequested)
        {
            SubSystem<AudioMgr>.Instance.SFX.Play(SystemSFX.Cue.YesCue);

            BtnAbort.Enabled = false;
            BtnAbort.Hidden = true;

            IsAbortRequested = true;
            SubSystem<LibraryMgr>.Instance.AbortCacheAllContent();
        }
    }
}
