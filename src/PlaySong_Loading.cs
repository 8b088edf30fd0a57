/*
 * Runs the song-loading screen: on entry it loads and validates chart data, optionally loads the
 * background effect, then prepares gameplay and moves to PlaySong_Finished. A chart load failure,
 * an invalid chart or a failed source preload each go to PlaySong_LoadFailed with a message key.
 * Work advances through callbacks: background completion starts gameplay preparation, preparation
 * preloads music and sets fsmTransitionFlag, and the preload result clears preLoading. Update
 * polls these flags and a minimum display timer.
 */
using UnityEngine;

public class PlaySong_Loading : State<PlaySong_Loading>
{
    public Label2 LblLoadingTitle;
    public Label2 LblSongTitle;
    public Label2 LblSongArtist;
    public Label2 LblSongLabel;
    public Label2 LblSongURL;

    /// <summary>
    /// Set when gameplay is prepared; reset on entry and when consumed so a value left from an
    /// earlier visit cannot trigger another transition.
    /// </summary>
    bool fsmTransitionFlag = false;
    /// <summary>
    /// Minimum seconds the screen stays up, counted down every frame in Update.
    /// </summary>
    protected float waitTimer;
    /// <summary>
    /// True from entry until the song reports its preload result; while true, Update will not leave
    /// this state.
    /// </summary>
    protected bool preLoading;
    protected bool backgroundLoading;

    #region Public
    public Song CurrentSong
    {
        get
        {
            return SubSystem<GameplayMgr>.Instance.CurrentSong;
        }
    }

    public Song.Difficulty CurrentDifficulty
    {
        get
        {
            return SubSystem<UserAccountMgr>.Instance.PreferredDifficulty;
        }
    }

    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        LblLoadingTitle = new Label2(() => Localize.GetText("LOADING"));
        // Each delegate reads CurrentSong when evaluated and falls back to an empty string while
        // no song is set.
        LblSongTitle = new Label2(() => CurrentSong.NotNull() ? CurrentSong.Title2 : string.Empty);
        LblSongArtist = new Label2(() => CurrentSong.NotNull() ? CurrentSong.Artist2 : string.Empty);
        LblSongLabel = new Label2(() => CurrentSong.NotNull() ? CurrentSong.Label : string.Empty);
        LblSongURL = new Label2(() => CurrentSong.NotNull() ? CurrentSong.Url : string.Empty);
    }

    public override void EnterState(StateBase priorState)
    {
        fsmTransitionFlag = false;

        base.EnterState(priorState);

        if (!SubSystem<GameplayMgr>.Instance.TutorialSystem)
        {
            var blah = SubSystem<AdsMgr>.Instance.TriggerAds("PlaySong_Loading.EnterState", true, false);
        }

        // 8 seconds outside the tutorial when ads are allowed, otherwise 2; at about 60 frames per
        // second the 8-second floor lasts roughly 480 frames.
        waitTimer = !SubSystem<GameplayMgr>.Instance.TutorialSystem
            && SubSystem<AdsMgr>.Instance.AdsAllowed
            ? 8.0f
            : 2.0f;

        // load Song
        SubSystem<GameplayMgr>.Instance.CurrentSong.OnPreLoadFinished += OnPreLoadResult;
        preLoading = true;
        // Chart failures leave at once; the preload subscription made above is removed in
        // ExitState.
        if (!SubSystem<GameplayMgr>.Instance.CurrentChart.LoadChartData())
        {
            PlaySong_LoadFailed.Instance.Configure("CHART_DATA_LOADING_ERROR");
            StateMachine.GotoState(PlaySong_LoadFailed.Instance);
        }
        else if (!SubSystem<GameplayMgr>.Instance.CurrentChart.IsValid)
        {
            PlaySong_LoadFailed.Instance.Configure("CHART_DATA_INVALID_ERROR");
            StateMachine.GotoState(PlaySong_LoadFailed.Instance);
        }
        else if (SubSystem<GameplayMgr>.Instance.BackgroundQuality != BackgroundGraphicsLevel.Off)
        {
            // load BG
            BackgroundEffect.Manager.LevelOfDetail effectLvl = BackgroundEffect.Manager.LevelOfDetail.MobileLow;
            // Medium and High both map to MobileNormal, and any value not listed keeps the
            // MobileLow default.
            switch (SubSystem<GameplayMgr>.Instance.BackgroundQuality)
            {
                case BackgroundGraphicsLevel.Low: effectLvl = BackgroundEffect.Manager.LevelOfDetail.MobileLow; break;
                case BackgroundGraphicsLevel.Medium: effectLvl = BackgroundEffect.Manager.LevelOfDetail.MobileNormal; break;
                case BackgroundGraphicsLevel.High: effectLvl = BackgroundEffect.Manager.LevelOfDetail.MobileNormal; break;
                case BackgroundGraphicsLevel.VeryHigh: effectLvl = BackgroundEffect.Manager.LevelOfDetail.MobileHigh; break;
            }
            // Set before Load, and the handler is attached first, so a completion raised during
            // the call is still seen.
            backgroundLoading = true;
            SubSystem<BackgroundEffectMgr>.Instance.OnLoadComplete += OnBackgroundLoaded;
            SubSystem<BackgroundEffectMgr>.Instance.Load(effectLvl);

            if (!SubSystem<GameplayMgr>.Instance.TutorialSystem)
            {
                SubSystem<AudioMgr>.Instance.Announcer.Loading.Play();
            }
        }
        else
        {
            if (!SubSystem<GameplayMgr>.Instance.TutorialSystem)
            {
                SubSystem<AudioMgr>.Instance.Announcer.Loading.Play();
            }
            SubSystem<GameplayMgr>.Instance.OnPrepared += OnGameplayPreparedHandler;
            SubSystem<GameplayMgr>.Instance.Prepare();
        }
    }

    public override void ExitState(StateBase nextState)
    {
        preLoading = false;

        // Detaching both callbacks keeps late load results from changing state after this screen
        // is left; removing a handler that was never added has no effect.
        SubSystem<GameplayMgr>.Instance.CurrentSong.OnPreLoadFinished -= OnPreLoadResult;
        SubSystem<BackgroundEffectMgr>.Instance.OnLoadComplete -= OnBackgroundLoaded;

        base.ExitState(nextState);
    }
    #endregion

    #region Private
    protected void OnBackgroundLoaded()
    {
        backgroundLoading = false;
        // load gameplay
        SubSystem<GameplayMgr>.Instance.OnPrepared += OnGameplayPreparedHandler;
        SubSystem<GameplayMgr>.Instance.Prepare();
    }

    protected void OnPreLoadResult(bool success)
    {
        preLoading = false;

        // On failure a loaded background is released before the error state; on success only
        // preLoading is cleared and Update finishes the work.
        if (!success)
        {
            if (SubSystem<BackgroundEffectMgr>.Instance.IsLoaded)
            {
                SubSystem<BackgroundEffectMgr>.Instance.Unload();
            }
            PlaySong_LoadFailed.Instance.Configure("SOURCE_DATA_LOADING_ERROR");
            StateMachine.GotoState(PlaySong_LoadFailed.Instance);
        }
    }

    protected override void Update()
    {
        base.Update();

        // The countdown runs while loading, so loading time counts toward the minimum.
        waitTimer -= Time.deltaTime;

        if (!preLoading && !backgroundLoading)
        {
            // Wait for audio, video load to complete in this state.
            // In case of failure, you'll get a load error at this point
            if (fsmTransitionFlag
                && waitTimer <= 0)
            {
                fsmTransitionFlag = false;
                StateMachine.GotoState(PlaySong_Finished.Instance);
            }
        }
    }

    void OnGameplayPreparedHandler()
    {
        // Unsubscribing first makes this a one-shot handler for the current Prepare.
        SubSystem<GameplayMgr>.Instance.OnPrepared -= OnGameplayPreparedHandler;

        SubSystem<GameplayMgr>.Instance.CurrentSong.PreloadMusicSource();

        fsmTransitionFlag = true;
    }
    #endregion
}
