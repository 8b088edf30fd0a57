/*
 * Drives a settings screen that hosts its pages in a second state machine, SubSM, which must be
 * set before EnterState runs. Seven page toggles each move SubSM to one page state, and they skip
 * the move when that page is already active. EnterState reopens the page saved by the last
 * ExitState, defaults to the Game page on first entry, and clears the somethingEnabled flag.
 * ExitState logs the current game, volume and language settings to analytics, saves the page, and
 * parks SubSM in Settings_Inactive. Back leads to AutoUpdate if MarkSomethingWasEnabled was called
 * since entry, and otherwise to MainMenu.
 */
using UnityEngine;

public class Settings : Common_Back< Settings >
{
	// Direct References
    public Label2 LblTitle;

    public Toggle TglGame;
    public Toggle TglVolume;
    public Toggle TglLanguage;
    public Toggle TglSongManager;
    public Toggle TglFacebook;
    public Toggle TglTwitter;
    public Toggle TglOther;
    
    public Btn BtnVersion;

    public TglGroup TglGroupPages;

    public StateMachine SubSM;

    /// <summary>
    /// Cleared on each EnterState and set only by MarkSomethingWasEnabled; OnBackPressed reads it
    /// to pick the next screen.
    /// </summary>
    protected bool    somethingEnabled = false;
    protected long    diskUsage = 0;
    /// <summary>
    /// Page to reopen on the next EnterState. It is null until the first entry, which sets it to
    /// Settings_Game, and each ExitState then replaces it with the page shown at exit.
    /// </summary>
    private StateBase ReturnOutState;
    
    public override void Init( StateMachine _sm )
    {
    	base.Init(_sm);

        LblTitle = new Label2( GetTitle );

        TglGame        = new Toggle( new Label2( GetGame ), null, SelectGame );
        TglVolume      = new Toggle( new Label2( GetVolume ), null, SelectVolume );
        TglLanguage    = new Toggle( new Label2( GetLanguage ), null, SelectLanguage );
        TglSongManager = new Toggle( new Label2( GetSongManager ), null, SelectSongManager );
        TglFacebook    = new Toggle( new Label2( GetFacebook ), null, SelectFacebook );
        TglTwitter     = new Toggle( new Label2( GetTwitter ), null, SelectTwitter );
        TglOther       = new Toggle( new Label2( GetOther ), null, SelectOther );

        // The default selector always yields TglGame, regardless of which page EnterState reopens.
        TglGroupPages = new TglGroup( new Toggle[] { 
            TglGame,
            TglVolume,
            TglLanguage,
            TglSongManager,
            TglFacebook,
            TglTwitter,
            TglOther
        },
        () =>
        {
            return TglGame;
        });

        // This button has no label and acts only while the Settings_Other page is active,
        // forwarding the press to it. On any other page a press does nothing.
        BtnVersion = new Btn( null, (Btn btn) => 
        {
            if( State<Settings_Other>.Instance.IsActive ) { State<Settings_Other>.Instance.Pressed(); }
        });
    }

    public override void EnterState( StateBase priorState )
    {
        base.EnterState( priorState );

        // First entry only: presses the Game toggle and picks Settings_Game. Later entries skip
        // this block and reuse the page ExitState saved.
        if( ReturnOutState == null ) 
        {
            TglGame.Press();
            ReturnOutState = State< Settings_Game >.Instance;
        }

        // On later entries, this moves SubSM out of Settings_Inactive, where ExitState left it,
        // and into the chosen page.
        StateBase outState = SubSM.GotoState( ReturnOutState );

        // Reset on every visit, so only a change made during this visit can route Back to
        // AutoUpdate.
        somethingEnabled = false;

        SubSystem< AudioMgr >.Instance.SFX.PopupOpen.Play();

        diskUsage = SubSystem< LibraryMgr >.Instance.CalcDiskUsage();
    }

    public override void ExitState( StateBase nextState )
    {
        base.ExitState( nextState );

        SubSystem< AudioMgr >.Instance.SFX.PopupClose.Play();

        SubSystem< LibraryMgr >.Instance.DeleteAllDisableCachedContent();

        // Store Settings Away for Analytics =D
        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "Settings" )
                                                                          .SetEventAction( "Game" )
                                                                          .SetEventAction( "GlobalVisualOffset" )
                                                                          .SetEventValue( Mathf.FloorToInt( SubSystem< GameplayMgr >.Instance.VisualOffset * 1000 ) ) );

        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "Settings" )
                                                                          .SetEventAction( "Game" )
                                                                          .SetEventAction( "GlobalInputOffset" )
                                                                          .SetEventValue( Mathf.FloorToInt( SubSystem< GameplayMgr >.Instance.InputResponseTime * 1000 ) ) );

        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "Settings" )
                                                                          .SetEventAction( "Game" )
                                                                          .SetEventAction( "BackgroundGraphicsDetailLevel" )
                                                                          .SetEventValue( ( long )SubSystem< GameplayMgr >.Instance.BackgroundQuality ) );

        // Volume settings are scaled by 100 and floored, so 0.755 logs 75 and 1.0 logs 100.
        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "Settings" )
                                                                          .SetEventAction( "Volume" )
                                                                          .SetEventAction( "Music" )
                                                                          .SetEventValue( Mathf.FloorToInt( SubSystem< AudioMgr >.Instance.MusicVolumeSetting * 100 ) ) );

        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "Settings" )
                                                                          .SetEventAction( "Volume" )
                                                                          .SetEventAction( "SFX" )
                                                                          .SetEventValue( Mathf.FloorToInt( SubSystem< AudioMgr >.Instance.SfxVolumeSetting * 100 ) ) );

        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "Settings" )
                                                                          .SetEventAction( "Volume" )
                                                                          .SetEventAction( "Announcer" )
                                                                          .SetEventValue( Mathf.FloorToInt( SubSystem< AudioMgr >.Instance.AnnouncerVolumeSetting * 100 ) ) );

        // Language is logged with its enum name as the action and its integer as the value. It is
        // read from the same Prefs key that SelectLanguage writes.
        Languages lang = (Languages) SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.Prefs, "language" );
        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "Settings" )
                                                                          .SetEventAction( "Language" )
                                                                          .SetEventAction( lang.ToString() )
                                                                          .SetEventValue( ( long )lang ) );

        // Must be read before the next line. Once SubSM moves to Settings_Inactive,
        // GetCurrentState would return that state, and the next EnterState would reopen it instead
        // of the last page.
        ReturnOutState = SubSM.GetCurrentState();

        StateBase sm = SubSM.GotoState( State< Settings_Inactive >.Instance );
    }

    /// <summary>
    /// Targets are named by string, and the choice depends only on somethingEnabled for this visit.
    /// </summary>
    protected override void OnBackPressed()
    {
        if( somethingEnabled )
        {
            StateMachine.GotoState( "AutoUpdate" );
        }
        else
        {
            StateMachine.GotoState( "MainMenu" );
        }
    }

    // Global Events
    public void ChooseTestPlay()
    {
    }

    /// <summary>
    /// Sets the flag that OnBackPressed reads; it stays true until the next EnterState clears it.
    /// </summary>
    public void MarkSomethingWasEnabled()
    {
        somethingEnabled = true;
    }

    // Interface Strings
    private static string GetTitle()
    {
        return Localize.GetText("SETTINGS_TITLE");
    }

    private static string GetGame()
    {
        return Localize.GetText("SETTINGS_GAME_BTN");
    }

    /// <summary>
    /// Switches pages only on a select, and only when Settings_Game is not already active, so
    /// reselecting the current page neither replays the sound nor re-enters the state. Deselects
    /// return false untouched. The six handlers below repeat this pattern for their own pages.
    /// </summary>
    private bool SelectGame( bool selected )
    {
        if( selected && !State< Settings_Game >.Instance.IsActive )
        {
            SubSystem< AudioMgr >.Instance.SFX.GenericOptionChange.Play();
            StateBase state = SubSM.GotoState( State< Settings_Game >.Instance );
        }

        return selected;
    }

    private static string GetVolume()
    {
        return Localize.GetText("SETTINGS_VOLUME_BTN");
    }

    private bool SelectVolume( bool selected )
    {
        if( selected && !State< Settings_Volume >.Instance.IsActive )
        {
            SubSystem< AudioMgr >.Instance.SFX.GenericOptionChange.Play();
            StateBase state = SubSM.GotoState( State< Settings_Volume >.Instance );
        }

        return selected;
    }

    private static string GetLanguage()
    {
        return Localize.GetText("SETTINGS_LANGUAGE_BTN");
    }

    private bool SelectLanguage( bool selected )
    {
        if( selected && !State< Settings_Language >.Instance.IsActive )
        {
            SubSystem< AudioMgr >.Instance.SFX.GenericOptionChange.Play();
            StateBase state = SubSM.GotoState( State< Settings_Language >.Instance );
        }

        return selected;
    }

    private static string GetSongManager()
    {
        return Localize.GetText("SETTINGS_SONG_MGR_BTN");
    }

    private bool SelectSongManager( bool selected )
    {
        if( selected && !State< Settings_SongManager >.Instance.IsActive )
        {
            SubSystem< AudioMgr >.Instance.SFX.GenericOptionChange.Play();
            StateBase state = SubSM.GotoState( State< Settings_SongManager >.Instance );
        }

        return selected;
    }

    private static string GetFacebook()
    {
        return Localize.GetText("SETTINGS_FACEBOOK_BTN");
    }

    private bool SelectFacebook( bool selected )
    {
        if( selected && !State< Settings_Facebook >.Instance.IsActive )
        {
            SubSystem< AudioMgr >.Instance.SFX.GenericOptionChange.Play();
            StateBase state = SubSM.GotoState( State< Settings_Facebook >.Instance );
        }

        return selected;
    }

    private static string GetTwitter()
    {
        return Localize.GetText("SETTINGS_TWITTER_BTN");
    }

    private bool SelectTwitter( bool selected )
    {
        if( selected && !State< Settings_Twitter >.Instance.IsActive )
        {
            SubSystem< AudioMgr >.Instance.SFX.GenericOptionChange.Play();
            StateBase state = SubSM.GotoState( State< Settings_Twitter >.Instance );
        }

        return selected;
    }

    private static string GetOther()
    {
        return Localize.GetText("SETTINGS_GAME_CREDITS_BTN");
    }

    /// <summary>
    /// Settings_Other is also the page that BtnVersion forwards presses to, so this toggle decides
    /// when that button does anything.
    /// </summary>
    private bool SelectOther( bool selected )
    {
        if( selected && !State< Settings_Other >.Instance.IsActive )
        {
            SubSystem< AudioMgr >.Instance.SFX.GenericOptionChange.Play();
            StateBase state = SubSM.GotoState( State< Settings_Other >.Instance );
        }

        return selected;
    }
}
