/*
 * Game settings page that adjusts the visual and input timing offsets and the background graphics
 * quality, and can start a test song. The three properties pass straight through to GameplayMgr,
 * so the sliders, value labels and toggles all read and write the same stored values with no local
 * copy. Init builds the widgets: sliders call back into getter/setter pairs, and the five quality
 * toggles form one TglGroup that finds its selection through GetTglBackgroundGraphicsChoice.
 * BtnDefaults resets GameplayMgr and then resyncs that group, and BtnTest configures a chart if
 * none is set before switching to PlaySong.
 */
using UnityEngine;

public class Settings_Game : State<Settings_Game> {
    //----------------------------------------------------------------------
    // Properties
    //----------------------------------------------------------------------
    public float InputOffset {
        get { return SubSystem<GameplayMgr>.Instance.InputResponseTime;  }
        // Clamps to 0..0.4 seconds on every write: 0.5 stores 0.4 and -0.1 stores 0.
        set { SubSystem<GameplayMgr>.Instance.InputResponseTime = Mathf.Clamp(value, 0f, 0.4f); 
        }
    }
    public float VisualOffset {
        get { return SubSystem<GameplayMgr>.Instance.VisualOffset;  }
        // No clamp is applied here, so any value a caller writes is stored as given.
        set { SubSystem<GameplayMgr>.Instance.VisualOffset = value; }
    }
    public BackgroundGraphicsLevel BackgroundGraphics {
        get { return SubSystem<GameplayMgr>.Instance.BackgroundQuality;  }
        set { SubSystem<GameplayMgr>.Instance.BackgroundQuality = value; }
    }

    public SliderWidget SldrVisualOffset;
    public Label2 LblVisualOffsetDesc;
    public Label2 LblVisualOffsetVal;
    public SliderWidget SldrInputOffset;
    public Label2 LblInputOffsetDesc;
    public Label2 LblInputOffsetVal;
    public Label2 LblBackgroundGraphicsTitle;
    public Label2 LblBackgroundGraphicsDesc;
    public Toggle TglBackgroundGraphicsDisabled;
    public Toggle TglBackgroundGraphicsLow;
    public Toggle TglBackgroundGraphicsMedium;
    public Toggle TglBackgroundGraphicsHigh;
    public Toggle TglBackgroundGraphicsVeryHigh;
    /// <summary>
    /// Groups the five quality toggles and finds the selected one through
    /// GetTglBackgroundGraphicsChoice.
    /// </summary>
    public TglGroup TglGroupBackgroundGraphics;
    public Btn BtnTest;
    public Btn BtnDefaults;



    //----------------------------------------------------------------------
    // Constructor
    //----------------------------------------------------------------------
    public Settings_Game() {
    }



    //----------------------------------------------------------------------
    // Methods
    //----------------------------------------------------------------------
    public override void Init(StateMachine sm) {
        base.Init(sm);

        // The range is -0.4 to 0.4 seconds, supplied as lambdas. The press and drag-end callbacks
        // only play sounds, and value changes go through the ValueGet/ValueSet pair.
        this.SldrVisualOffset = new SliderWidget(new Label2(() => Localize.GetText("SETTINGS_VISUALOFFSET_LBL")), 
                                         this.SldrVisualOffset_ValueGet, 
                                         this.SldrVisualOffset_ValueSet, 
                                         () => -0.4f, 
                                         () =>  0.4f, 
                                         () => 601,
                                         this.Sldr_Pressed, 
                                         this.SldrVisualOffset_DragEnded);
        // The 0 to 0.2 second range lies inside InputOffset's 0..0.4 clamp, so slider values are
        // stored unchanged.
        this.SldrInputOffset = new SliderWidget(new Label2(() => Localize.GetText("SETTINGS_INPUTOFFSET_LBL")),
                                        this.SldrInputOffset_ValueGet,
                                        this.SldrInputOffset_ValueSet,
                                        () => 0f,
                                        () => 0.2f,
                                        () => 301,
                                        this.Sldr_Pressed, 
                                        this.SldrInputOffset_DragEnded);
        this.LblVisualOffsetDesc = new Label2(() => Localize.GetText("SETTINGS_VISUALOFFSET_DESC"));
        this.LblInputOffsetDesc = new Label2(() => Localize.GetText("SETTINGS_INPUTOFFSET_DESC"));
        // Shows seconds as whole milliseconds: 0.0234 becomes 23.4 and is shown as "23ms", and
        // -0.0156 is shown as "-16ms".
        this.LblVisualOffsetVal = new Label2(() => Mathf.RoundToInt(this.VisualOffset * 1000f).ToString() + "ms");
        this.LblInputOffsetVal = new Label2(() => Mathf.RoundToInt(this.InputOffset * 1000f).ToString() + "ms");

        this.LblBackgroundGraphicsTitle = new Label2(() => Localize.GetText("SETTINGS_GRAPHICS_LBL"));
        this.LblBackgroundGraphicsDesc = new Label2(() => Localize.GetText("SETTINGS_GRAPHICS_DESC"));
        // Each toggle's checked state is computed from the current BackgroundGraphics, so only the
        // toggle matching the stored level reads as on.
        this.TglBackgroundGraphicsDisabled = new Toggle(new Label2(() => Localize.GetText("BACKGROUND_GRAPHICS_DISABLED")), 
                                                     () => this.IsBackgroundGraphicsLevelOn(BackgroundGraphicsLevel.Disabled), 
                                                     this.TglBackgroundGraphicsIndicator_Selected);
        this.TglBackgroundGraphicsLow = new Toggle(new Label2(() => Localize.GetText("BACKGROUND_GRAPHICS_LOW")), 
                                                () => this.IsBackgroundGraphicsLevelOn(BackgroundGraphicsLevel.Low), 
                                                this.TglBackgroundGraphicsLowIndicator_Selected);
        this.TglBackgroundGraphicsMedium = new Toggle(new Label2(() => Localize.GetText("BACKGROUND_GRAPHICS_MEDIUM")), 
                                                   () => this.IsBackgroundGraphicsLevelOn(BackgroundGraphicsLevel.Medium), 
                                                   this.TglBackgroundGraphicsMediumIndicator_Selected);
        this.TglBackgroundGraphicsHigh = new Toggle(new Label2(() => Localize.GetText("BACKGROUND_GRAPHICS_HIGH")), 
                                                 () => this.IsBackgroundGraphicsLevelOn(BackgroundGraphicsLevel.High), 
                                                 this.TglBackgroundGraphicsHighIndicator_Selected);
        this.TglBackgroundGraphicsVeryHigh = new Toggle(new Label2(() => Localize.GetText("BACKGROUND_GRAPHICS_VERYHIGH")), 
                                                     () => this.IsBackgroundGraphicsLevelOn(BackgroundGraphicsLevel.VeryHigh), 
                                                     this.TglBackgroundGraphicsVeryHighIndicator_Selected);
        this.TglGroupBackgroundGraphics = new TglGroup(new Toggle[] { this.TglBackgroundGraphicsDisabled, 
                                                                   this.TglBackgroundGraphicsLow, 
                                                                   this.TglBackgroundGraphicsMedium, 
                                                                   this.TglBackgroundGraphicsHigh, 
                                                                   this.TglBackgroundGraphicsVeryHigh }, 
                                                       () => this.GetTglBackgroundGraphicsChoice());
        this.BtnTest = new Btn(new Label2(() => Localize.GetText("TEST_BTN")), 
                               this.BtnTest_Pressed);
        this.BtnDefaults = new Btn(new Label2(() => Localize.GetText("DEFAULTS_BTN")), 
                                   this.BtnDefaults_Pressed);
    }

    // Properties: SldrVisualOffset
    float SldrVisualOffset_ValueGet() { 
        return this.VisualOffset; 
    }
    /// <summary>
    /// Returns the value read back through the property, so the slider gets whatever GameplayMgr
    /// kept after the write.
    /// </summary>
    float SldrVisualOffset_ValueSet(float value) { 
        this.VisualOffset = value; 
        return this.VisualOffset; 
    }
    // Event Listeners: SldrVisualOffset
    void SldrVisualOffset_DragEnded(SliderWidget slider) {
        // Gated on IsActive, so slider feedback plays only while this page is the active state.
        if (this.IsActive) SubSystem<AudioMgr>.Instance.SFX.OperatorMenuSliderReleased.Play();
    }

    // Properties: SldrInputOffset
    float SldrInputOffset_ValueGet() {
        return this.InputOffset;
    }
    float SldrInputOffset_ValueSet(float value) {
        this.InputOffset = value;
        // Reading back after the write returns the clamped value, so passing 0.5 returns 0.4.
        return this.InputOffset;
    }
    // Event Listeners: SldrInputOffset
    void SldrInputOffset_DragEnded(SliderWidget slider) {
        if (this.IsActive) SubSystem<AudioMgr>.Instance.SFX.OperatorMenuSliderReleased.Play();
    }

    // Event Listeners: Sliders
    void Sldr_Pressed(Btn button) {
        if (this.IsActive) SubSystem<AudioMgr>.Instance.SFX.OperatorMenuSliderPressed.Play();
    }

    // Event Listeners: 
    void BtnDefaults_Pressed(Btn button) {
        SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

        // Both resets go through the properties, so the input default passes through the 0..0.4
        // clamp while the visual default is stored as is.
        this.VisualOffset = SubSystem<GameplayMgr>.Instance.DefaultVisualOffset;
        this.InputOffset = SubSystem<GameplayMgr>.Instance.DefaultInputResponseTime;
        SubSystem<GameplayMgr>.Instance.ResetBackgroundGraphicsLevel();
        
        // The quality level changed inside GameplayMgr rather than through a toggle handler, so
        // the group's selection is set explicitly to match it.
        this.TglGroupBackgroundGraphics.SetSelected(this.GetTglBackgroundGraphicsChoice());
    }
    void BtnTest_Pressed(Btn button) {
        // Only searches for a chart when none is configured; an existing chart is reused for the
        // test.
        if (SubSystem<GameplayMgr>.Instance.CurrentChart == null) {          
            // Takes the first enabled song that is accessible, has a source file and has a
            // compatible chart at the preferred difficulty, and stops the loop once that chart is
            // configured.
            foreach (Song song in SubSystem<LibraryMgr>.Instance.EnabledSongs) {
                if (song.IsAccessible && song.HasSourceFile) {
                    Chart chart = song.GetChart(SubSystem<UserAccountMgr>.Instance.PreferredDifficulty);
                    if (chart != null && chart.IsCompatible) {
                        SubSystem<GameplayMgr>.Instance.Configure(chart);
                        break;                            
                    }
                }
            }
        }
    
        // Checked again after the search: if no song qualified, CurrentChart is still null and
        // only the error sound plays.
        if (SubSystem<GameplayMgr>.Instance.CurrentChart != null) {
            SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
            // Marks the run as a test before switching state.
            SubSystem<GameplayMgr>.Instance.TestPlay = true;            
            // The transition goes through the Settings state's machine, not the one passed to this
            // state's Init.
            State<Settings>.Instance.StateMachine.GotoState(State<PlaySong>.Instance); 
        } else {
            SubSystem<AudioMgr>.Instance.SFX.Error.Play();
        }
    }

    // BackgroundGraphicsLevel
    bool IsBackgroundGraphicsLevelOn(BackgroundGraphicsLevel level) {
        return this.BackgroundGraphics == level;
    }
    void SetBackgroundGraphicsLevel(BackgroundGraphicsLevel level) {
        // Every level change made through this method plays the option sound, while the reset in
        // BtnDefaults does not play it.
        SubSystem<AudioMgr>.Instance.SFX.GenericOptionChange.Play();
        this.BackgroundGraphics = level;
    }

    // Tgl: Business Logic
    Toggle GetTglBackgroundGraphicsChoice() {
        switch (this.BackgroundGraphics) {
            case BackgroundGraphicsLevel.Disabled:   return this.TglBackgroundGraphicsDisabled;
            case BackgroundGraphicsLevel.Low:        return this.TglBackgroundGraphicsLow;
            case BackgroundGraphicsLevel.Medium:     return this.TglBackgroundGraphicsMedium;
            case BackgroundGraphicsLevel.High:       return this.TglBackgroundGraphicsHigh;
            case BackgroundGraphicsLevel.VeryHigh:   return this.TglBackgroundGraphicsVeryHigh;
            // Any value outside the five named levels maps to the Medium toggle, so the group
            // always gets a toggle to select.
            default:                                 return this.TglBackgroundGraphicsMedium;
        }
    }

    // Tgl: Event Handlers: TglBackgroundGraphicsIndicator
    bool TglBackgroundGraphicsIndicator_Selected(bool isSelected) {
        // Only a selection changes the level; a deselect just returns false and leaves the stored
        // level as is.
        if (isSelected) this.SetBackgroundGraphicsLevel(BackgroundGraphicsLevel.Disabled);
        return isSelected;
    }

    // Tgl: Event Handlers: TglBackgroundGraphicsLowIndicator
    bool TglBackgroundGraphicsLowIndicator_Selected(bool isSelected) {
        // Same select-only update as the Disabled handler, for Low.
        if (isSelected) this.SetBackgroundGraphicsLevel(BackgroundGraphicsLevel.Low);
        return isSelected;
    }

    // Tgl: Event Handlers: TglBackgroundGraphicsMediumIndicator
    bool TglBackgroundGraphicsMediumIndicator_Selected(bool isSelected) {
        if (isSelected) this.SetBackgroundGraphicsLevel(BackgroundGraphicsLevel.Medium);
        return isSelected;
    }

    // Tgl: Event Handlers: TglBackgroundGraphicsHighIndicator
    bool TglBackgroundGraphicsHighIndicator_Selected(bool isSelected) {
        if (isSelected) this.SetBackgroundGraphicsLevel(BackgroundGraphicsLevel.High);
        return isSelected;
    }

    // Tgl: Event Handlers: TglBackgroundGraphicsVeryHighIndicator
    bool TglBackgroundGraphicsVeryHighIndicator_Selected(bool isSelected) {
        // Same select-only update, for VeryHigh; returning isSelected echoes the requested state
        // rather than reading the level back.
        if (isSelected) this.SetBackgroundGraphicsLevel(BackgroundGraphicsLevel.VeryHigh);
        return isSelected;
    }
}
