/// <summary>
/// Runs a language picker screen as a state. Init builds a title, a subtitle, ten language toggles
/// gathered in one TglGroup, and an OK button. EnterState needs Init to have run first, and it
/// marks the toggle that matches the stored language preference. Picking a toggle plays a sound,
/// saves that language as the integer "language" in the Prefs store, and loads its language file at
/// once, so the choice takes effect before OK is pressed. OK reads the stored preference back for
/// an analytics event and moves the state machine to SetupAccount, and ExitState records in the
/// System store that the screen was shown.
/// </summary>
public class SelectLanguage : State< SelectLanguage >
{
    // Direct References
    public Label2 LblTitle;
    public Label2 LblSubTitle;

    public Toggle TglEnglish;
    public Toggle TglSpanish;
    public Toggle TglFrench;
    public Toggle TglItalian;
    public Toggle TglGerman;
    public Toggle TglRussian;
    public Toggle TglPortuguese;
    public Toggle TglJapanese;
    public Toggle TglKorean;
    public Toggle TglChinese;

    public TglGroup TglGroupLanguages;

    public Btn BtnOK;

    public SelectLanguage() { }

    public override void EnterState(StateBase priorState)
    {
        SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.PopupOpenCue );

        SubSystem< AudioMgr >.Instance.Announcer.SelectLanaguage.Play();

        // Syncs the visible selection with the saved preference each time the screen opens, so a
        // language stored elsewhere shows here. GetLanguageTgl falls back to English for values it
        // does not know.
        TglGroupLanguages.SetSelected( GetLanguageTgl() );

        base.EnterState( priorState );
    }

    public override void Init( StateMachine sm )
    {
        base.Init(sm);

        // Labels receive methods rather than fixed strings, so their text comes from
        // Localize.GetText whenever Label2 invokes them, in whichever language file is loaded at
        // that moment.
        LblTitle    = new Label2( GetLangTitle );
        LblSubTitle = new Label2( GetLangSubtitle );

        // Each toggle pairs its label getter with a handler that stores one language. Adding a
        // language means a new toggle here, an entry in the group array below, and a case in
        // GetLanguageTgl.
        TglEnglish    = new Toggle( new Label2( GetLblEnglish ),    null, SelectEnglish );
        TglSpanish    = new Toggle( new Label2( GetLblSpanish ),    null, SelectSpanish );
        TglFrench     = new Toggle( new Label2( GetLblFrench ),     null, SelectFrench );
        TglItalian    = new Toggle( new Label2( GetLblItalian ),    null, SelectItalian );
        TglGerman     = new Toggle( new Label2( GetLblGerman ),     null, SelectGerman );
        TglRussian    = new Toggle( new Label2( GetLblRussian ),    null, SelectRussian );
        TglPortuguese = new Toggle( new Label2( GetLblPortuguese ), null, SelectPortuguese );
        TglJapanese   = new Toggle( new Label2( GetLblJapanese ),   null, SelectJapanese );
        TglKorean     = new Toggle( new Label2( GetLblKorean ),     null, SelectKorean );
        TglChinese    = new Toggle( new Label2( GetLblChinese ),    null, SelectChinese );

        // The group gets GetLanguageTgl as a delegate, not its result, so the stored preference is
        // read whenever the group calls it rather than once here.
        TglGroupLanguages = new TglGroup( new Toggle[] { 
            TglEnglish, 
            TglSpanish, 
            TglFrench,
            TglItalian,
            TglGerman,
            TglRussian,
            TglPortuguese,
            TglJapanese,
            TglKorean,
            TglChinese
        }, GetLanguageTgl);

        BtnOK = new Btn( new Label2( GetOk ), SelectOk );

        MashButtonRegistry.RegisterMashButton(BtnOK, 0.0f, 5.0f, 0.5f, 2.0f);
    }

    /// <summary>
    /// Maps the integer stored under "language" in Prefs to its toggle. For example, a stored value
    /// equal to (int)Languages.Korean returns TglKorean, and any value that matches none of the ten
    /// cases reaches the final return and gives TglEnglish.
    /// </summary>
    private Toggle GetLanguageTgl()
    {
        Languages lang = (Languages) SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.Prefs, "language" );

        switch( lang )
        {
            case Languages.English:
            {
                return TglEnglish;
            }
            case Languages.Spanish:
            {
                return TglSpanish;
            }
            case Languages.French:
            {
                return TglFrench;
            }
            case Languages.Italian:
            {
                return TglItalian;
            }
            case Languages.German:
            {
                return TglGerman;
            }
            case Languages.Russian:
            {
                return TglRussian;
            }
            case Languages.Portuguese:
            {
                return TglPortuguese;
            }
            case Languages.Japanese:
            {
                return TglJapanese;
            }
            case Languages.Korean:
            {
                return TglKorean;
            }
            case Languages.Chinese:
            {
                return TglChinese;
            }
        }

        return TglEnglish;
    }

    // Event handlers
    public void OnOk()
    {
        SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.YesCue );

        Languages lang = (Languages) SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.Prefs, "language" );
        SubSystem< AnalyticsMgr >.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "UserSetLanguage" )
                                                                          .SetEventAction( lang.ToString() ) );

        StateMachine.GotoState( State< SetupAccount >.Instance );
    }

    public override void ExitState( StateBase nextState )
    {
        SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.PopupCloseCue );

        // Sets the flag in the System store, not in Prefs, every time the screen is left, whatever
        // the next state is.
        SubSystem< DataStoreMgr >.Instance.SetInt( DataStoreType.System, "select_language_presented", 1 );
        base.ExitState( nextState );
    }

    // Handle language pressed events
    protected void SetLanguage( Languages lang )
    {
        SubSystem< DataStoreMgr >.Instance.SetInt( DataStoreType.Prefs, "language", ( int )lang );
        Localize.LoadLanguageFile(( Languages ) lang );
    }

    // Multi-Language interface strings
    private static string GetLangTitle()
    {
        return Localize.GetText( "SELECT_LANGUAGE_TITLE" );
    }

    private static string GetLangSubtitle()
    {
        return Localize.GetText( "SELECT_LANGUAGE_SUBTITLE" );
    }

    private static string GetLblEnglish()
    {
        return Localize.GetText( "ENGLISH" );
    }

    /// <summary>
    /// Acts only when the toggle reports itself selected; a deselect call changes nothing and
    /// returns the flag unchanged. The other nine handlers follow the same pattern, each with its
    /// own language.
    /// </summary>
    private bool SelectEnglish( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.English );
        }

        return selected;
    }

    private static string GetLblSpanish()
    {
        return Localize.GetText("SPANISH");
    }

    private bool SelectSpanish( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.Spanish );
        }

        return selected;
    }

    private static string GetLblFrench()
    {
        return Localize.GetText( "FRENCH" );
    }

    private bool SelectFrench( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.French );
        }

        return selected;
    }

    private static string GetLblItalian()
    {
        return Localize.GetText( "ITALIAN" );
    }

    private bool SelectItalian( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.Italian );
        }

        return selected;
    }

    private static string GetLblGerman()
    {
        return Localize.GetText( "GERMAN" );
    }

    private bool SelectGerman( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.German );
        }

        return selected;
    }

    private static string GetLblRussian()
    {
        return Localize.GetText( "RUSSIAN" );
    }

    private bool SelectRussian( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.Russian );
        }

        return selected;
    }

    private static string GetLblPortuguese()
    {
        return Localize.GetText( "PORTUGUESE" );
    }

    private bool SelectPortuguese( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.Portuguese );
        }

        return selected;
    }

    private static string GetLblJapanese()
    {
        return Localize.GetText( "JAPANESE" );
    }

    private bool SelectJapanese( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.Japanese );
        }

        return selected;
    }

    private static string GetLblKorean()
    {
        return Localize.GetText( "KOREAN" );
    }

    private bool SelectKorean( bool selected )
    {
        if( selected )
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.Korean );
        }

        return selected;
    }

    private static string GetLblChinese()
    {
        return Localize.GetText( "CHINESE" );
    }

    private bool SelectChinese( bool selected )
    {
        if( selected ) 
        {
            SubSystem< AudioMgr >.Instance.SFX.Play( SystemSFX.Cue.GenericOptionChangeCue );

            SetLanguage( Languages.Chinese );
        }

        return selected;
    }

    private static string GetOk()
    {
        return Localize.GetText( "OK_BTN" );
    }

    /// <summary>
    /// Adapts OnOk to the Btn callback signature and ignores the pressed button argument.
    /// </summary>
    private void SelectOk( Btn btn )
    {
        OnOk();
    }
}
