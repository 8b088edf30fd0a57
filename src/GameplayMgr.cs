/*
 * Runs one round of play: Configure or ClearConfiguration picks the chart, Prepare loads the
 * playback sequencer and raises OnPrepared once its object pools are reset, and Begin caches
 * lifebar values, resets the score and starts the music. Update then drives the round each frame:
 * it ticks the sequencer, judges failure, plays announcer cues and calls End once the music
 * finishes or a failure has lingered. The Add methods feed currentScore and player life, and
 * ComputeFinalResults turns those counters into ratios and a grade. Defaults for offsets and
 * background quality are kept in prefs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;
using Game;
using TouchScript;
using UnityEngine;

public partial class GameplayMgr : SubSystem<GameplayMgr>
{
    /// <summary>
    /// Passed to the sequencer in Prepare; Update and End flip its AutoPlay and TutorialPlay flags,
    /// and ComputeFinalResults reads its EarlyLateHitWindowTime.
    /// </summary>
    public Playspace GamePlayspace;
    public GameObject NotePrefab;
    [Tooltip("All the possible skins the listed GameObjects are indexed by SteppedValue ID")]
    public GameObject[] NoteSkins;
    [Tooltip("The Color of the 'Diffuse Wash' on the FingerIndicator for Easy difficulties")]
    public Color EasyUIColor = new Color(0.7109375f, 1f, 0f);
    [Tooltip("The Color of the 'Diffuse Wash' on the FingerIndicator for Hard difficulties")]
    public Color HardUIColor = new Color(1f, 0.7529412f, 0f);
    [Tooltip("The Color of the 'Diffuse Wash' on the FingerIndicator for Master difficulties")]
    public Color MasterUIColor = new Color(0.8941176f, 0f, 0f);
    [Tooltip("The Color of the 'Diffuse Wash' on the FingerIndicator for Wild difficulties")]
    public Color WildUIColor = new Color(0.5058823f, 0f, 1f);
    [Tooltip("The Color of the 'Diffuse Wash' on the FingerIndicator for Custom/All-Combined difficulties")]
    public Color AllUIColor = new Color(0.2392156f, 0.8156863f, 1f);
    /// <summary>
    /// Begin sets this for an Easy chart and it stays set for the whole round until End clears it;
    /// while it is true, Update never marks the player failed, even at zero life.
    /// </summary>
    public ObscuredBool NoFail = false;

    /// <summary>
    /// ActiveLifebarSettings picks one of these four per round, and Begin copies its values into
    /// the _playerLife fields, so edits made mid-round only take effect at the next Begin.
    /// </summary>
    public LifebarSettings EasyMode = new LifebarSettings();
    public LifebarSettings HardMode = new LifebarSettings();
    public LifebarSettings MasterMode = new LifebarSettings();
    public LifebarSettings BossMode = new LifebarSettings();

    private bool _hasDeterminedVisualOffset = false;
    private float _visualOffset = -0.183f;
    private bool _hasDeterminedInputResponseTime = false;
    private float _inputResponseTimeStatic = 0.047f;

    /// <summary>
    /// Each entry pairs a device model name with a visual offset and an input offset.
    /// </summary>
    private DefaultDeviceSetting[] _knownDeviceDefaultsSetting = {
        new DefaultDeviceSetting { deviceModel = "Nexus 7", visualOffset = -0.081f, inputOffset = 0.047f },
        new DefaultDeviceSetting { deviceModel = "Nexus 9", visualOffset = -0.119f, inputOffset = 0.039f },
        new DefaultDeviceSetting { deviceModel = "SM-T530", visualOffset = -0.205f, inputOffset = 0.047f },
        new DefaultDeviceSetting { deviceModel = "LG-D415",  visualOffset = -0.157f, inputOffset = 0.047f},
        new DefaultDeviceSetting { deviceModel = "LG-415",  visualOffset = -0.157f, inputOffset = 0.047f},
        new DefaultDeviceSetting { deviceModel = "VS985",  visualOffset = -0.39f, inputOffset = 0.047f},
        new DefaultDeviceSetting { deviceModel = "XT1097",   visualOffset = -0.077f, inputOffset = 0.048f },
        new DefaultDeviceSetting { deviceModel = "SM-P900",   visualOffset = -0.191f, inputOffset = 0.047f },
        new DefaultDeviceSetting { deviceModel = "SM-N900A",    visualOffset = -0.241f, inputOffset = 0.051f },
        new DefaultDeviceSetting { deviceModel = "NVIDIA SHIELD Tablet", visualOffset = -0.183f, inputOffset = 0.047f },
    };

    // these sets of device model names get the matching background graphics level by default
    private string[] _knownBgDisabledSetting = {
        "SM-T230NU",
        "SM-T237P",
        "SGH-T999",
        "SGH-i747",
        "SCH-i535",
        "SPH-L710",
        "GT-i8190",
    };
    /// <summary>
    /// An empty list never matches in DeviceBackgroundGraphicsLevel, so its level can only come
    /// from a GPU list or, for Medium, from the fallback.
    /// </summary>
    private string[] _knownBgLowSetting = { };
    private string[] _knownBgMediumSetting = { };
    private string[] _knownBgHighSetting = {
        "GT-N8013",
        "SCH-I925",
        "SM-P607T",
        "SM-P600",
        "SM-T520",
        "SM-T537R4",
        "SM-T537V",
        "SM-P905V",
    };
    private string[] _knownBgVeryHighSetting = {
        "SM-N900",
        "SM-N910",
        "SM-N915",
    };

    // these sets of GPU names get the matching background graphics level by default
    private string[] _knownBgDisabledSettingGPU = { 
        "Vivante GC1000" 
    };
    /// <summary>
    /// Empty GPU lists never match either, so the Disabled GPU list is the only one that can change
    /// the result.
    /// </summary>
    private string[] _knownBgLowSettingGPU = { };
    private string[] _knownBgMediumSettingGPU = { };
    private string[] _knownBgHighSettingGPU = { };
    private string[] _knownBgVeryHighSettingGPU = { };

    // backing store for DeviceBackgroundGraphicsLevel
    private bool _hasDeterminedBackgroundGraphicsLevel = false;
    /// <summary>
    /// Fallback when no model or GPU list matches; DeviceBackgroundGraphicsLevel caches it either
    /// way.
    /// </summary>
    private BackgroundGraphicsLevel _backgroundGraphicsLevel = BackgroundGraphicsLevel.Medium;

    // backing store for ScoreInfo
    protected ScoreInfo currentScore;
    /// <summary>
    /// Rebuilt from the chart's stored bests at each Begin, so it holds the record as it stood
    /// before this round's results are saved.
    /// </summary>
    public ScoreInfo _priorBestScore;


    // cached lifebar values; we don't want to have to keep querying these every frame while we play!
    private float _playerLifeInit;
    private float _playerLifeMax;
    private float _playerLifeDropMiss;
    private float _playerLifeRiseHit;
    private float _playerLifeRisePerfect;
    private float _playerLifeRiseSlide;
    private float _playerLifeDropSlide;
    /// <summary>
    /// Drop budget and window length for IncreasePlayerLife: losses through the clamped path can
    /// total at most this much per window of _playerLifeClampInterval seconds of real time.
    /// </summary>
    private float _playerLifeMaxDropPerClampInterval;
    private float _playerLifeClampInterval;

    private Chart _chart;

    /// <summary>
    /// Filled only by AddCurrentScoreToHistory and emptied only by ClearScoreHistory;
    /// ClearConfiguration leaves it alone.
    /// </summary>
    protected List<ScoreInfo> scoreHistory = new List<ScoreInfo>();

    /// <summary>
    /// Beat-wrap tracking for Update: the last BeatPulse seen, whether a rise has been seen since
    /// the last wrap, and how many wraps have counted toward the Go cue.
    /// </summary>
    private float _lastPlaybackTime;
    private bool _isFirstBeat;
    private int _beatTickIter;

    public delegate void PrepareFinsihedEvent ();
    /// <summary>
    /// Raised from OnResetObjectsPoolCompleted after the pool reset coroutine started by Prepare
    /// completes, so subscribers get one call per Prepare.
    /// </summary>
    public PrepareFinsihedEvent OnPrepared;

    /// <summary>
    /// Seconds of Time.time that Update waits after a failure before calling End; the wait is the
    /// larger of this and ClearDelay.
    /// </summary>
    public float FailTimeBuffer = 5f;

    /// <summary>
    /// Combo value at the last milestone check, so each 50-step milestone cue is considered once
    /// per climb; it is zeroed when the combo drops.
    /// </summary>
    private uint _playerKillComboLastCall = 0;
    /// <summary>
    /// Combo value on the previous frame, so the continuing cue is only checked on frames where the
    /// combo grew.
    /// </summary>
    private uint _playerComboLastCall = 0;

    public PointDivision[] TapTimingPoints;
    public PointDivision[] TapPositionPoints;
    public PointDivision[] HoldTickPositionPoints;
    public PointDivision[] HoldReleaseTimingPoints;
    public PointDivision[] HoldReleasePositionPoints;
    /// <summary>
    /// Read in order by CalcBPMScaledInputResponeTime as BPM breakpoints; a null array turns the
    /// scaling off.
    /// </summary>
    public InputResponseTimeScale[] InputResponseTimeScales;
    /// <summary>
    /// ComputeFinalResults walks this in order and the last entry whose scale is at or below the
    /// point ratio wins, so entries in ascending scale order give the highest grade reached.
    /// </summary>
    public GradeScale[] GradingScale;

    /// <summary>
    /// isRunning turns true only when the song reports that its music source started. Begin and
    /// Resume set isPlaying, and Pause and End clear it; Update does round work only while both
    /// flags are true.
    /// </summary>
    protected bool isRunning;
    protected bool isPlaying;
    /// <summary>
    /// Starts true so End does nothing until Prepare clears it, which keeps stats and analytics
    /// from being logged twice.
    /// </summary>
    protected bool isEnded = true;
    /// <summary>
    /// These flags let each life cue play once per crossing: Update disarms a cue when its Play
    /// call returns true and re-arms it when life moves back across the threshold.
    /// </summary>
    protected bool lowHealthCueArmed = true;
    protected bool lifebar100CueArmed = true;
    /// <summary>
    /// This manager's own sequencer: Prepare calls Init on it, Begin asks it for the max score and
    /// tap count, Update ticks it and End shuts it down.
    /// </summary>
    protected PlaybackSequencer playbackSequencer = new PlaybackSequencer ();

    private float _playerLife;
    /// <summary>
    /// Divisor for LifeRatio; it starts at 1 so the ratio is defined before Begin replaces it with
    /// the total life.
    /// </summary>
    private float _playerLifeRatioMax = 1f;
    private bool _playerFailed;
    private bool _isMusicFinished;
    /// <summary>
    /// _failTime and _musicFinishedTime are Time.time stamps, so they stop advancing while
    /// Time.timeScale is 0.
    /// </summary>
    private double _failTime;
    private float _musicFinishedTime;
    private uint _maxScore;
    private uint _maxTaps;
    private bool _hasMadeInitialTap = true;
    /// <summary>
    /// Absolute combo count at which the next ComboContinuing cue fires; Begin seeds it and Update
    /// moves it forward each time the cue triggers.
    /// </summary>
    private int _nextComboContinuingCombo;
    /// <summary>
    /// Drop budget left in the current clamp window (zero or negative) and the realtimeSinceStartup
    /// at which that window expires; Begin zeroes both so the first life change opens a fresh
    /// window.
    /// </summary>
    private float _clampRecoverDeduction = 0f;
    private double _clampRecoverTime = 0f;
    private Song.Difficulty _difficulty;
    private ScreenOrientation _lastKnownLandscapeOrientation;

    protected struct DefaultDeviceSetting {
        public string deviceModel;
        public float visualOffset;
        public float inputOffset;
    }

    /// <summary>
    /// Custom maps to plain white rather than AllUIColor; AllUIColor is only returned for
    /// difficulty values not listed here.
    /// </summary>
    public Color GetDifficultyUIColor(Song.Difficulty difficulty)
    {
        switch (difficulty)
        {
            case Song.Difficulty.Easy:
                {
                    return EasyUIColor;
                }
            case Song.Difficulty.Hard:
                {
                    return HardUIColor;
                }
            case Song.Difficulty.Master:
                {
                    return MasterUIColor;
                }
            case Song.Difficulty.Wild:
                {
                    return WildUIColor;
                }
            case Song.Difficulty.Custom:
                {
                    return Color.white;
                }
            default:
                {
                    return AllUIColor;
                }
        }   // END switch
    }   // END public Color GetDifficultyUIColor

    // Translate BPM to window to into a scaling factor to lenghten the input response time window
    public float CalcBPMScaledInputResponeTime(float bpm)
    {
        // Without breakpoints the stored response time is returned unscaled; with an empty array
        // the loop never runs and the result is 0.
        if (InputResponseTimeScales == null)
            return InputResponseTime;

        // Finds the breakpoint pair around bpm and interpolates linearly from the previous
        // breakpoint's scale to this one's. With breakpoints (100, 1.5) and (200, 1.0), bpm 150
        // passes the first, leaving lastRange 100 and lastScale 1.5; in the second, interpFac = 1
        // - 50/100 = 0.5 and scale = 1.0 + 0.5 * 0.5 = 1.25. Below the first breakpoint the start
        // point is (0 bpm, scale 0), so bpm 50 gives 1.5 + 0.5 * (0 - 1.5) = 0.75.
        float scale = 0f;
        float lastRange = 0f;
        float lastScale = 0f;
        foreach (var division in InputResponseTimeScales)
        {
            if (bpm < division.bpm && bpm >= lastRange)
            {
                // Two breakpoints at the same BPM would divide by zero, so the second one's scale
                // is used directly.
                if (division.bpm - lastRange > float.Epsilon)
                {
                    float interpFac = 1f - ((bpm - lastRange) / (division.bpm - lastRange));
                    scale = Mathf.Max(0f, division.scale) + interpFac * (lastScale - division.scale);
                    return scale * InputResponseTime;
                }
                else
                {
                    scale = Mathf.Max(0f, division.scale);
                    return scale * InputResponseTime;
                }
            }
            // Negative scales are floored at 0 before being carried forward to the next
            // breakpoint.
            scale = Mathf.Max(0f, division.scale);
            lastScale = scale;
            lastRange = division.bpm;

        }
        // At or above the last breakpoint, or for a negative bpm, the last breakpoint's floored
        // scale applies unchanged.
        return scale * InputResponseTime;
    }

    /// <summary>
    /// Stored in prefs under visual_offset, with DefaultVisualOffset used when nothing is stored;
    /// writes are clamped to -0.4..0.4, so setting 0.5 stores 0.4.
    /// </summary>
    public float VisualOffset
    {
        get
        {
            return DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "visual_offset", 
                DefaultVisualOffset, true); // returning default value without writing it
        }
        set {
            DataStoreMgr.Instance.SetFloat(DataStoreType.Prefs, "visual_offset", Mathf.Clamp(value, -0.4f, 0.4f), true);
        }
    }

    /// <summary>
    /// Stored under input_response_time and clamped to 0..1 on write; the getter reads prefs on
    /// every access, including each call inside CalcBPMScaledInputResponeTime.
    /// </summary>
    public float InputResponseTime
    {
        get
        {
            return DataStoreMgr.Instance.GetFloat(DataStoreType.Prefs, "input_response_time",
                DefaultInputResponseTime, true); // returning default value without writing it
        }
        set
        {
            DataStoreMgr.Instance.SetFloat(DataStoreType.Prefs, "input_response_time", Mathf.Clamp01(value), true);
        }
    }

    /// <summary>
    /// Stored as an int under background_graphics_level; until a value is written, the detected
    /// device level is used.
    /// </summary>
    public BackgroundGraphicsLevel BackgroundQuality
    {
        get
        {
            return (BackgroundGraphicsLevel)DataStoreMgr.Instance.GetInt(DataStoreType.Prefs, 
                "background_graphics_level", (int)DeviceBackgroundGraphicsLevel(), true); // returning default value without writing it
        }
        set
        {
            DataStoreMgr.Instance.SetInt(DataStoreType.Prefs, "background_graphics_level", (int)value, true);
        }
    }

    /// <summary>
    /// Writes the detected level back into prefs, replacing any level the player picked.
    /// </summary>
    public void ResetBackgroundGraphicsLevel()
    {
        BackgroundQuality = DeviceBackgroundGraphicsLevel();
    }

    // checks our known lists to get a good baseline of what render resolution we should use on mobile devices
    // returns BackgroundGraphicsLevel as relatable to maintaining good framerates
    private BackgroundGraphicsLevel DeviceBackgroundGraphicsLevel()
    {
        // Detection runs once per instance; later calls return the cached level, even when it came
        // from the fallback.
        if (_hasDeterminedBackgroundGraphicsLevel)
        { return _backgroundGraphicsLevel; }

        // Model lists are checked before GPU lists, from Disabled up to VeryHigh, and the first
        // hit wins. string.Contains is an ordinal, case-sensitive substring test, so a model
        // reported as SM-N9005 still matches SM-N900.
        if (_knownBgDisabledSetting.Any(x => SystemInfo.deviceModel.Contains(x)))
        { _backgroundGraphicsLevel = BackgroundGraphicsLevel.Disabled; }
        else if (_knownBgLowSetting.Any(x => SystemInfo.deviceModel.Contains(x)))
        { _backgroundGraphicsLevel = BackgroundGraphicsLevel.Low; }
        else if (_knownBgMediumSetting.Any(x => SystemInfo.deviceModel.Contains(x)))
        { _backgroundGraphicsLevel = BackgroundGraphicsLevel.Medium; }
        else if (_knownBgHighSetting.Any(x => SystemInfo.deviceModel.Contains(x)))
        { _backgroundGraphicsLevel = BackgroundGraphicsLevel.High; }
        else if (_knownBgVeryHighSetting.Any(x => SystemInfo.deviceModel.Contains(x)))
        { _backgroundGraphicsLevel = BackgroundGraphicsLevel.VeryHigh; }
        else if (_knownBgDisabledSettingGPU.Any(x => SystemInfo.graphicsDeviceName.Contains(x))) {
            _backgroundGraphicsLevel = BackgroundGraphicsLevel.Disabled;
        }
        else if (_knownBgLowSettingGPU.Any(x => SystemInfo.graphicsDeviceName.Contains(x))) {
            _backgroundGraphicsLevel = BackgroundGraphicsLevel.Low;
        }
        else if (_knownBgMediumSettingGPU.Any(x => SystemInfo.graphicsDeviceName.Contains(x))) {
            _backgroundGraphicsLevel = BackgroundGraphicsLevel.Medium;
        }
        else if (_knownBgHighSettingGPU.Any(x => SystemInfo.graphicsDeviceName.Contains(x))) {
            _backgroundGraphicsLevel = BackgroundGraphicsLevel.High;
        }
        else if (_knownBgVeryHighSettingGPU.Any(x => SystemInfo.graphicsDeviceName.Contains(x))) {
            _backgroundGraphicsLevel = BackgroundGraphicsLevel.VeryHigh;
        }

        _hasDeterminedBackgroundGraphicsLevel = true;
        return _backgroundGraphicsLevel;
    }

    protected override void OnInitialized ()
    {
        base.OnInitialized();
    }

    public Song CurrentSong
    {
        get
        {
            // Null when no chart is configured; Prepare, Begin and End use it without a check, so
            // a chart with a linked song must be set first.
            return ExtentionMethods.NotNull(_chart) ? _chart.LinkedSong : null;
        }
    }

    public Chart CurrentChart
    {
        get
        {
            return _chart;
        }
    }

    public float PlaybackPosition
    {
        get
        {
            // BeatPulse from the sequencer; Update treats a drop in this value as one beat
            // wrapping around.
            return playbackSequencer.BeatPulse;
        }
    }

    protected LifebarSettings ActiveLifebarSettings
    {
        get
        {
            // Tutorial rounds and rounds with no chart use MasterMode, and Wild charts use
            // BossMode rather than a setting of their own.
            var chart = CurrentChart;
            if (chart == null)
                return MasterMode;

            if (TutorialSystem)
                return MasterMode;

            switch (chart.SelectedDifficulty)
            {
                default:
                    return MasterMode;
                case Song.Difficulty.Easy:
                    return EasyMode;
                case Song.Difficulty.Hard:
                    return HardMode;
                case Song.Difficulty.Master:
                    return MasterMode;
                case Song.Difficulty.Wild:
                    return BossMode;
                case Song.Difficulty.Custom:
                    return MasterMode;

            }
        }
    }

    public void Configure(Chart c)
    {
        // Only stores the chart; ClearConfiguration replaces it with ChartHolder.Chart.
        _chart = c;
    }

    public float LifeRatio
    {
        get
        {
            // Life as a fraction of the total cached in Begin; for example, 30 of 120 gives 0.25,
            // the low-health threshold that Update checks.
            return _playerLife / _playerLifeRatioMax;
        }
    }

    public bool HasFailed
    {
        get
        {
            return _playerFailed;
        }
    }

    /// <summary>
    /// Applies a life change and rate-limits losses that use the clamped path. Any call made after
    /// the window expires opens a new window with a budget of -_playerLifeMaxDropPerClampInterval.
    /// With a budget of 10 and misses of 6, the first miss takes 6 and leaves -4, the second takes
    /// only 4 and leaves 0, and further clamped misses take nothing until the window ends. Gains
    /// and unclamped drops ignore the budget. The window runs on realtimeSinceStartup, so it keeps
    /// expiring while Time.timeScale is 0.
    /// </summary>
    private void IncreasePlayerLife(float delta, bool clampRecover = true)
    {
        if (Time.realtimeSinceStartup >= _clampRecoverTime)
        {
            _clampRecoverTime = Time.realtimeSinceStartup + _playerLifeClampInterval;
            _clampRecoverDeduction = -_playerLifeMaxDropPerClampInterval;
        }

        if (delta < 0 && clampRecover)
        {
            var dec = Mathf.Max(delta, _clampRecoverDeduction);
            _clampRecoverDeduction = Mathf.Min(0f, _clampRecoverDeduction - dec);
            // Both paths keep life between 0 and the cached total, so any gain beyond the total is
            // lost.
            _playerLife = Mathf.Clamp(_playerLife + dec, 0f, _playerLifeMax);
        }
        else
        {
            _playerLife = Mathf.Clamp(_playerLife + delta, 0f, _playerLifeMax);
        }
    }

    /// <summary>
    /// Run this after the round's Add calls and before SaveLocalResults, since pct, grade, tapHits
    /// and the timing and placement ratios are only written here.
    /// </summary>
    public void ComputeFinalResults ()
    {
        var tapPointPercentage = 0f;
        // A chart with no scorable points gets pct 0 instead of dividing by zero.
        if (_maxScore > 0)
        {
            tapPointPercentage = (float)currentScore.points / (float)_maxScore;
        }
        currentScore.pct = tapPointPercentage;

        if (HasFailed)
        {
            currentScore.grade = ChartGrade.Failed;
        }
        else
        {
            currentScore.grade = ChartGrade.D; // default to D grade; will overwrite if we're actually better
            // Every entry at or below pct overwrites the grade, so the last qualifying entry in
            // array order wins: with C at 0.6, B at 0.7 and A at 0.8, a pct of 0.75 ends on B.
            foreach(var grade in GradingScale)
            {
                if (grade.scale <= tapPointPercentage)
                {
                    currentScore.grade = grade.grade;
                }
            }   // END foreach
        }   // END else

        currentScore.tapHits = (uint)(currentScore.tapsHitPerfect + currentScore.tapsHitGood);
        
        // Clamped to 1, and reported as 1 when the chart has no taps.
        currentScore.tapHitPercentage = _maxTaps > 0 ? Mathf.Clamp01((float)currentScore.tapHits / (float)_maxTaps) : 1f;

        // With no recorded taps, both timing scores read 1. Otherwise each side is its mean offset
        // magnitude divided by half the early/late window; an early average of 0.05 with a window
        // of 0.2 gives 0.05 / 0.1 = 0.5. A side with no hits stays 0.
        if(currentScore.tapHitEarly == 0 && currentScore.tapHitLate == 0)
        {
            currentScore.earlyTiming = 1f;
            currentScore.lateTiming = 1f;
        }
        else
        { 
            currentScore.earlyTiming = 0f;
            currentScore.lateTiming = 0f;
            if (currentScore.tapHitEarly > 0) {
                currentScore.earlyTiming = Mathf.Abs(currentScore.tapHitEarlyTiming / (float)currentScore.tapHitEarly);
                currentScore.earlyTiming /= (GamePlayspace.EarlyLateHitWindowTime * 0.5f);
            }
            if (currentScore.tapHitLate > 0)
            {
                currentScore.lateTiming = Mathf.Abs(currentScore.tapHitLateTiming / (float)currentScore.tapHitLate);
                currentScore.lateTiming /= (GamePlayspace.EarlyLateHitWindowTime * 0.5f);
            }
        }


        // Hold ticks count toward numNotes but not toward the timing ratio, which uses tap timing
        // points only.
        var numNotes = currentScore.tapHits + currentScore.holdTicksHit;
        currentScore.timing = 0f;
        var numerator = currentScore.pointsFromTapTiming;
        var denominator = currentScore.pointsPossibleFromTapTiming;
        if (numNotes > 0 && denominator > 0)
        {
            // Points above the possible total are capped, so each ratio stays within 0..1.
            numerator = numerator > denominator ? denominator : numerator;
            currentScore.timing = (float)numerator / (float)denominator;
        }

        currentScore.placement = 0f;
        // Placement combines tap and hold tick position points into one ratio.
        numerator = currentScore.pointsFromTapPosition + currentScore.pointsFromHoldTickPosition;
        denominator = currentScore.pointsPossibleFromTapPosition + currentScore.pointsPossibleFromHoldTickPosition;
        if (numNotes > 0 && denominator > 0)
        {
            numerator = numerator > denominator ? denominator : numerator;
            currentScore.placement = (float)numerator / (float)denominator;
        }
    }   // END public void ComputeFinalResults ()

    public bool TestPlay { get; set; }
    /// <summary>
    /// While this is true, Update forces the combo to zero each frame and disarms the life cues,
    /// and Begin, Update, End and BreakCombo skip several announcer lines.
    /// </summary>
    public bool TutorialSystem { get; set; }
    // if this is set to true we can then execute the player's initial move
    public bool TutorialSystemYourTurn { get; set; }

    /// <summary>
    /// Goes back to the chart in ChartHolder.Chart and resets both scores; NoFail and the score
    /// history are left as they are.
    /// </summary>
    public void ClearConfiguration ()
    {
        TestPlay = false;
        TutorialSystem = false;
        _chart = ChartHolder.Chart;
        currentScore.Reset();
        _priorBestScore.Reset();
    }

    protected override GameplayMgr GetInstance ()
    {
        return this;
    }

    /// <summary>
    /// Saves currentScore as it stands, so ComputeFinalResults should run first.
    /// </summary>
    public void SaveLocalResults ()
    {
        _chart.SaveLocalScore(CurrentScore);
    }

	public ScoreInfo CurrentScore
	{
		get
		{
			return currentScore;
		}
	}

    /// <summary>
    /// Combo values from 0 to 2 read as 0, and the announcer logic in Update works on this reported
    /// value, not on the raw count.
    /// </summary>
    public uint RunningCombo
    {
        get
        {
            return currentScore.runningCombo > 2 ? currentScore.runningCombo : 0;   //Only report combo if over 2
        }
    }

    public void BreakCombo ()
    {
        //Only play combo broken if the broken combo is at least 50 and the max attained in this song
        if ((float)currentScore.runningCombo >= Mathf.Max(50, (float)currentScore.maxCombo))
        {
            // Every increment raises maxCombo along with runningCombo, so the test above only
            // passes when the current run is the round's best and at least 50; breaking a run of
            // 60 after an earlier 80 stays silent.
            if (!TutorialSystem && !GamePlayspace.TutorialPlay)
            {
                if (SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled)
                    SubSystem<AudioMgr>.Instance.Announcer.ComboBroken.Play();
            }
        }
        currentScore.runningCombo = 0u;
        _hasMadeInitialTap = false;
    }


    /// <summary>
    /// A positive timing counts as early; zero or negative counts as late, and late sums stay
    /// negative until ComputeFinalResults takes their magnitude. Timings of 0.03 and -0.02 give an
    /// early sum of 0.03 over 1 hit and a late sum of -0.02 over 1 hit.
    /// </summary>
    protected void RecordTapTiming (float timing)
    {
        currentScore.tapHitEarlyTiming  += (timing > 0f ? timing : 0f);
        currentScore.tapHitEarly        += (uint)(timing > 0f ? 1 : 0);
        currentScore.tapHitLateTiming   += (timing > 0f ? 0f : timing);
        currentScore.tapHitLate         += (uint)(timing > 0f ? 0 : 1);
    }

    /// <summary>
    /// Perfect and good hits differ only in which counter and life gain they use; both extend the
    /// combo and record timing.
    /// </summary>
    public void AddTapPerfectHit (float timing)
    {
        currentScore.tapsHitPerfect++;

        currentScore.runningCombo++;
        if (currentScore.maxCombo < currentScore.runningCombo)
            currentScore.maxCombo = currentScore.runningCombo;

        RecordTapTiming(timing);
        IncreasePlayerLife(_playerLifeRisePerfect);
    }

    public void AddTapGoodHit (float timing)
    {
        currentScore.tapsHitGood++;

        currentScore.runningCombo++;
        if (currentScore.maxCombo < currentScore.runningCombo)
            currentScore.maxCombo = currentScore.runningCombo;

        RecordTapTiming(timing);
        IncreasePlayerLife(_playerLifeRiseHit);
    }

    /// <summary>
    /// Breaks the combo first, then takes the miss drop through the clamped path, so repeated
    /// misses within one window are capped.
    /// </summary>
    public void AddTapMiss ()
    {
        currentScore.tapMissed++;
        BreakCombo();
        IncreasePlayerLife(-_playerLifeDropMiss);
    }

    /// <summary>
    /// Points go both to their category total, which is used for the timing ratio, and to the
    /// overall points that are compared with _maxScore.
    /// </summary>
    public void AddTapTimingPoints (uint points, uint maxPoints)
    {
        currentScore.pointsFromTapTiming += points;
        currentScore.pointsPossibleFromTapTiming += maxPoints;
        currentScore.points += points;
    }

    /// <summary>
    /// normalizedDistance is only summed into tapDist; the placement ratio uses the point totals.
    /// </summary>
    public void AddTapPositionPoints (float normalizedDistance, uint points, uint maxPoints)
    {
        currentScore.pointsFromTapPosition += points;
        currentScore.pointsPossibleFromTapPosition += maxPoints;
        currentScore.points += points;

        currentScore.tapDist += normalizedDistance;
    }

    /// <summary>
    /// Counts the ticks but adds one tick's life gain per call, whatever count is; AddHoldTickCombo
    /// extends the combo separately.
    /// </summary>
    public void AddHoldTickHit (uint count = 1)
    {
        currentScore.holdTicksHit += count;
        IncreasePlayerLife(_playerLifeRiseSlide);
    }

    public void AddHoldTickCombo (uint count = 1)
    {
        currentScore.runningCombo += count;
        if (currentScore.maxCombo < currentScore.runningCombo)
            currentScore.maxCombo = currentScore.runningCombo;
    }

    /// <summary>
    /// Takes the full tick drop once per call and bypasses the clamp budget; count only affects the
    /// missed tally.
    /// </summary>
    public void AddHoldTickMiss (uint count = 1)
    {
        currentScore.holdTicksMissed += count;
        BreakCombo();
        IncreasePlayerLife(-_playerLifeDropSlide, false);
    }

    /// <summary>
    /// holdTicksHitAlt rises by one per call, separately from holdTicksHit.
    /// </summary>
    public void AddHoldTickPositionPoints (float normalizedDistance, uint points, uint maxPoints)
    {
        currentScore.pointsFromHoldTickPosition += points;
        currentScore.pointsPossibleFromHoldTickPosition += maxPoints;
        currentScore.points += points;
        currentScore.holdTickDist += normalizedDistance;
        currentScore.holdTicksHitAlt++;
    }

    public ScoreInfo PriorBestScore
    {
        get
        {
            return _priorBestScore;
        }
    }

    public void ResetScore ()
    {
        currentScore.Reset();
    }

    /// <summary>
    /// Returns a new array on each call, so changing it does not touch the stored list.
    /// </summary>
    public ScoreInfo[] ScoreHistory
    {
        get
        {
            return scoreHistory.ToArray();
        }
    }

    public void AddCurrentScoreToHistory ()
    {
        scoreHistory.Add(currentScore);
    }

	public void ClearScoreHistory ()
    {
        scoreHistory.Clear();
    }

    /// <summary>
    /// Needs a configured chart with a linked song; clears isEnded so the next End does its work.
    /// </summary>
    public void Prepare()
    {
        isEnded = false;

        // clear before a round
        System.GC.Collect();

        // pre-allocate our playback buffers
        playbackSequencer.Init(GamePlayspace, SubSystem<UserAccountMgr>.Instance.SelectedNotePrefab,
            CurrentSong.Bpm, CurrentChart.ChartDataContent);
        // The handler unsubscribes itself, so OnPrepared fires once for each Prepare; subscribing
        // before starting the coroutine ensures a completion during StartCoroutine's first step is
        // not missed.
        PlaybackSequencer.Instance.OnResetObjectsPoolCompleted += this.OnResetObjectsPoolCompleted;
        this.StartCoroutine(PlaybackSequencer.Instance.DoResetObjectPools());
    }

    private void OnResetObjectsPoolCompleted()
    {
        PlaybackSequencer.Instance.OnResetObjectsPoolCompleted -= this.OnResetObjectsPoolCompleted;
        if (this.OnPrepared != null)
        {
            OnPrepared();
        }
    }

    /// <summary>
    /// Call this after OnPrepared, since the max score and tap counts come from the sequencer
    /// loaded in Prepare. Update stays idle until the music source reports that it started and sets
    /// isRunning.
    /// </summary>
    public void Begin ()
    {
        isPlaying = true;
        _lastPlaybackTime = 0f;
        _isFirstBeat = true;
        _beatTickIter = 1;
        _playerFailed = false;
        _isMusicFinished = false;
        _hasMadeInitialTap = true;

        // start! another round, really
        AudioMgr.Instance.AdditionalVisualOffset = CurrentSong.VisualOffset;
        CurrentSong.OnPlayMusicSourceStarted += Song_OnPlayMusicSourceStarted;
        CurrentSong.PlayMusicSource();

        _clampRecoverDeduction = 0f;
        // Zero here makes the first life change open a fresh clamp window.
        _clampRecoverTime = 0d;
        _priorBestScore.Reset();

        // The prior best is copied from the chart before this round can overwrite it.
        _priorBestScore.chart = _chart;
        _priorBestScore.grade = _chart.BestGrade;
        _priorBestScore.points = _chart.BestPoints;
        _priorBestScore.tapHitPercentage = _chart.TapHitsPercentage;
        _priorBestScore.tapHits = _chart.TapHits;
        _priorBestScore.earlyTiming = _chart.EarlyTiming;
        _priorBestScore.lateTiming = _chart.LateTiming;
        _priorBestScore.maxCombo = _chart.MaxCombo;
        _priorBestScore.placement = _chart.Placement;

        _maxScore = playbackSequencer.CalcMaxScore();
        _maxTaps = (uint)playbackSequencer.CalcMaxTaps();

        _difficulty = _chart.SelectedDifficulty;

        _playerLifeInit = ActiveLifebarSettings.StartingLife.InterpretableValue;
        _playerLifeMax = ActiveLifebarSettings.TotalLife.InterpretableValue;
        _playerLifeDropMiss = ActiveLifebarSettings.MissLifeDrop.InterpretableValue;
        _playerLifeRiseHit = ActiveLifebarSettings.HitLifeGain.InterpretableValue;
        _playerLifeRisePerfect = ActiveLifebarSettings.PerfectLifeGain.InterpretableValue;
        _playerLifeRiseSlide = ActiveLifebarSettings.TickLifeGain.InterpretableValue;
        _playerLifeDropSlide = ActiveLifebarSettings.TickLifeDrop.InterpretableValue;
        _playerLifeMaxDropPerClampInterval = ActiveLifebarSettings.MaxLifeDropPerClampInterval.InterpretableValue;
        _playerLifeClampInterval = ActiveLifebarSettings.LifeDropClampInterval.InterpretableValue;

        // Random.Range with int arguments excludes the upper bound, so the first ComboContinuing
        // threshold is 128 to 254 by default and 25 to 44 on Easy; Custom keeps the default range.
        _nextComboContinuingCombo = UnityEngine.Random.Range(128, 255);
        switch(_difficulty)
        {
            case Song.Difficulty.Easy:
                _nextComboContinuingCombo = UnityEngine.Random.Range(25, 45);
                break;

            case Song.Difficulty.Hard:
                _nextComboContinuingCombo = UnityEngine.Random.Range(75, 164);
                break;

            case Song.Difficulty.Master:
                _nextComboContinuingCombo = UnityEngine.Random.Range(100, 200);
                break;

            case Song.Difficulty.Wild:
                _nextComboContinuingCombo = UnityEngine.Random.Range(100, 200);
                break;
        }

        //Set Up our Score
        currentScore.Reset();
        currentScore.chart = _chart;

        // Both life fields are set only after the lifebar cache above is filled.
        _playerLife = _playerLifeInit;
        _playerLifeRatioMax = _playerLifeMax;

        VisualizationMgr.Instance.Startup();
        // NoFail set here lasts past the round until End clears it.
        if (_difficulty == Song.Difficulty.Easy)
            NoFail = true;

        if (!TutorialSystem)
            SubSystem<AudioMgr>.Instance.Announcer.GetReady.Play();
    }   // END public void Begin ()

    /// <summary>
    /// True from Begin until End, even while paused.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return isRunning || isPlaying;
        }
    }

    /// <summary>
    /// Also true between Begin and the start of the music, and after End, not only during a pause.
    /// </summary>
    public bool IsPaused
    {
        get
        {
            return !(isRunning && isPlaying);
        }
    }

    /// <summary>
    /// Silences the tutorial and low-health voice lines and freezes Time.time so the end timers in
    /// Update stop; does nothing before the music starts or when already paused.
    /// </summary>
    public void Pause()
    {
        if (isRunning)
        {
            if (isPlaying)
            {
                var announcerSFX = SubSystem<AudioMgr>.Instance.Announcer;
                // immediately stop/clear all tutorial callouts
				announcerSFX.Tutorail_OmniNotes.Stop();
                announcerSFX.Tutorial_FollowNotes.Stop();
                announcerSFX.Tutorial_HoldNotes.Stop();
                announcerSFX.Tutorial_Intro.Stop();
                announcerSFX.Tutorial_LifeBar.Stop();
                announcerSFX.Tutorial_MovingNotes.Stop();
                announcerSFX.Tutorial_MultiTapNotes.Stop();
                announcerSFX.Tutorial_Outro.Stop();
                announcerSFX.Tutorial_Placement.Stop();
                announcerSFX.Tutorial_TapNotes.Stop();

                // and the low health if it's playing
                announcerSFX.Guidance_LowHealth.Stop();

                isPlaying = false;
                Time.timeScale = 0f;
                CurrentSong.PauseMusicSource();
            }
        }
    }

    /// <summary>
    /// Mirrors Pause, and likewise does nothing before the music has started.
    /// </summary>
    public void Resume()
    {
        if (isRunning)
        {
            if (!isPlaying)
            {
                isPlaying = true;
                Time.timeScale = 1f;
                CurrentSong.ResumeMusicSource();
            }
        }
    }

    /// <summary>
    /// Time.timeScale is restored before the isEnded check, so calling End again still unfreezes a
    /// paused game while skipping the rest.
    /// </summary>
    public void End(bool bAborted = false)
    {
        Time.timeScale = 1f;
        if (isEnded)
            return;

        GamePlayspace.TutorialPlay = false;

        GamePlayspace.AutoPlay = false;

        // Stats are read before isEnded is set, because SongTime reports 0 once the round has
        // ended.
        SubSystem<UserAccountMgr>.Instance.Stats.GameplayRemainingLifebar = LifeRatio;
        SubSystem<UserAccountMgr>.Instance.Stats.GameplayTimeRemainingOnEnd = SongTime;
        SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedSongId = CurrentSong.RecordId;
        SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedChartId = CurrentChart.ChartId;
        SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedBpm = CurrentSong.Bpm;
        SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedDifficulty = CurrentChart.SelectedDifficulty;

        // An abort counts as a failure for HasFailed and for the analytics that follow.
        if (bAborted)
            _playerFailed = true;

        var song = SubSystem<GameplayMgr>.Instance.CurrentSong;
        var chart = SubSystem<GameplayMgr>.Instance.CurrentChart;
        // Aborts and failures log the floored remaining music time; a pass logs the life
        // percentage, so a LifeRatio of 0.837 logs 83.
        if (bAborted)
            SubSystem<AnalyticsMgr>.Instance.LogEvent(song.FileName, chart.SelectedDifficulty.ToString(), "Aborted", (long)Mathf.FloorToInt(SongTime));
        else if (HasFailed)
            SubSystem<AnalyticsMgr>.Instance.LogEvent(song.FileName, chart.SelectedDifficulty.ToString(), "Failed", (long)Mathf.FloorToInt(SongTime));
        else
            SubSystem<AnalyticsMgr>.Instance.LogEvent(song.FileName, chart.SelectedDifficulty.ToString(), "Pass", (long)Mathf.FloorToInt(100f * LifeRatio));

        isPlaying = false;
        isRunning = false;
        isEnded = true;

        CurrentSong.StopMusicSource();

        VisualizationMgr.Instance.End();

        if (!TutorialSystem && !GamePlayspace.TutorialPlay)
        {
            SubSystem<AudioMgr>.Instance.Announcer.ComboContinuing.ResetCooldown();
            SubSystem<AudioMgr>.Instance.Announcer.ComboBroken.ResetCooldown();
        }
        // Cleared so an Easy round's NoFail doesn't carry over into the next chart.
        NoFail = false;

        AudioMgr.Instance.AdditionalVisualOffset = 0f;

        // The sequencer is shut down last, after the music and visuals stop.
        playbackSequencer.Shutdown();
    }   // END public void End ()

    public float SongTime
    {
        get
        {
            // Seconds of music left while the round is live, otherwise 0.
            if (isEnded) return 0f;

            return SubSystem<AudioMgr>.Instance.MusicRemaining;
        }
    }

    /// <summary>
    /// Landscape orientation is tracked every frame, even outside a round; other orientations keep
    /// the last landscape value.
    /// </summary>
    public void Update()
    {
        // Store the last known landscape orientation
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
        {
            LastKnownLandscapeOrientation = ScreenOrientation.LandscapeLeft;
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            LastKnownLandscapeOrientation = ScreenOrientation.LandscapeRight;
        }

        // The rest runs only once the music has started and while the game isn't paused.
        if (isPlaying && isRunning)
        {
            if (TutorialSystem)
            {
                // Tutorial rounds hold the combo at zero every frame and toggle auto-play on
                // TutorialSystemYourTurn; disarming both cues keeps them silent.
                BreakCombo();
                if (TutorialSystemYourTurn)
                {
                    // auto-play's OFF, player's turn!
                    GamePlayspace.TutorialPlay = false;
                    GamePlayspace.AutoPlay = false;
                }
                else
                {
                    // auto-play's ON, watch the tutorial advance
                    GamePlayspace.AutoPlay = true;
                    GamePlayspace.TutorialPlay = true;
                }

                lowHealthCueArmed = false;
                lifebar100CueArmed = false;
            }   // END if (TutorialSystem)

            // The full-life cue plays once on reaching 100 percent and then waits for life to fall
            // below full before it can play again; if Play returns false, the cue stays armed and
            // is retried next frame.
            float lifebarFullVal = 1.00f;
            if (lifebar100CueArmed && LifeRatio >= lifebarFullVal)
            {
                if (!TutorialSystem && !GamePlayspace.TutorialPlay)
                {
                    if (SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled)
                        lifebar100CueArmed = !SubSystem<AudioMgr>.Instance.Announcer.Lifebar100Pct.Play();
                }
            }
            else if (LifeRatio < lifebarFullVal)
            {
                lifebar100CueArmed = true;
            }

            // Low-health handling at 25 percent or less. On Easy outside the tutorial, with at
            // least 5 seconds of music left, TutorialPlay is switched on and an instruction is
            // shown, which also mutes the ComboBroken and combo milestone cues.
            if (lowHealthCueArmed && LifeRatio <= 0.25f)
            {
                //Provide some instruction to make the low health point (25%) a little more forgiving for newbies
                if ( (TutorialSystem == false) && (_difficulty == Song.Difficulty.Easy) )
                {
                    if (SongTime >= 5.0f)
                    {
                        GamePlayspace.TutorialPlay = true;
                        VisualizationMgr.Instance.ShowTutorial(Localize.GetText("TUTORIAL_LOW_HEALTH_INSTURCTION"));
                        lowHealthCueArmed = !SubSystem<AudioMgr>.Instance.Announcer.Guidance_LowHealth.Play();
                    }
                }

                // While still armed, each frame has about a 50 percent roll to play the generic
                // low-life cue, so it usually fires within a few frames.
                if (lowHealthCueArmed && SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled)
                {
                    var randRoll = UnityEngine.Random.Range(0f, 1f);
                    var randRollThreshold = 0.5f;
                    if (randRoll <= randRollThreshold)
                        lowHealthCueArmed = !SubSystem<AudioMgr>.Instance.Announcer.Lifebar25PctOrLess.Play();
                }
            }
            else if (LifeRatio > 0.25f)
            {
                // Above 25 percent the cue re-arms and, outside the tutorial, any low-health
                // instruction is cleared.
                lowHealthCueArmed = true;

                if ( !TutorialSystem )
                {
                    GamePlayspace.TutorialPlay = false;
                    VisualizationMgr.Instance.ClearTutoiral();
                }
            }

            if (!_playerFailed)
            {
                // Failure needs NoFail off and life effectively at zero; the music pauses but
                // Update keeps running, and End comes later once FailTimeBuffer has passed.
                if (!NoFail && LifeRatio < float.Epsilon)
                {
                    _playerFailed = true;
                    _failTime = Time.time;

                    SubSystem<AudioMgr>.Instance.PauseMusic();
                    SubSystem<AudioMgr>.Instance.SFX.Fail.Play(Vector3.zero);
                    SubSystem<AudioMgr>.Instance.Announcer.Failed.Play();
                }
            }

            // The sequencer keeps ticking after a failure.
            playbackSequencer.Tick(SubSystem<AudioMgr>.Instance.PlaybackStep, SubSystem<AudioMgr>.Instance.PlaybackElapsed);

            //Announcer combo cues
            if (!_playerFailed)
            {
                // One roll per frame decides whether a combo increase may announce a milestone. On
                // a losing roll the increase is recorded anyway, so a milestone crossed on that
                // frame is skipped for this climb: going from 49 to 50 on a losing roll sets the
                // last call to 50, and Combo50 can't play until the combo drops.
                var randRoll = UnityEngine.Random.Range(0f, 1f);
                var randRollThreshold = 0.5f;

                if ( ( RunningCombo > _playerKillComboLastCall ) && !TutorialSystem && !GamePlayspace.TutorialPlay )
                {
                    if ( SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled )
                    {
                        // The chain checks from the top, so a single jump past several milestones
                        // plays only the highest; going from 40 to 120 plays Combo100 alone.
                        if ( randRoll <= randRollThreshold )
                        {
                            //Combo1500
                            if ( ( RunningCombo > 1499 ) && ( _playerKillComboLastCall < 1500 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1500.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1450
                            else if ( ( RunningCombo > 1449 ) && ( _playerKillComboLastCall < 1450 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1450.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1400
                            else if ( ( RunningCombo > 1399 ) && ( _playerKillComboLastCall < 1400 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1400.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1350
                            else if ( ( RunningCombo > 1349 ) && ( _playerKillComboLastCall < 1350 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1350.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1300
                            else if ( ( RunningCombo > 1299 ) && ( _playerKillComboLastCall < 1300 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1300.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1250
                            else if ( ( RunningCombo > 1249 ) && ( _playerKillComboLastCall < 1250 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1250.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1200
                            else if ( ( RunningCombo > 1199 ) && ( _playerKillComboLastCall < 1200 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1200.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1150
                            else if ( ( RunningCombo > 1149 ) && ( _playerKillComboLastCall < 1150 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1150.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1100
                            else if ( ( RunningCombo > 1099 ) && ( _playerKillComboLastCall < 1100 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1100.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1050
                            else if ( ( RunningCombo > 1049 ) && ( _playerKillComboLastCall < 1050 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1050.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo1000
                            else if ( ( RunningCombo > 999 ) && ( _playerKillComboLastCall < 1000 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo1000.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo950
                            else if ( ( RunningCombo > 949 ) && ( _playerKillComboLastCall < 950 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo950.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo900
                            else if ( ( RunningCombo > 899 ) && ( _playerKillComboLastCall < 900 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo900.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo850
                            else if ( ( RunningCombo > 849 ) && ( _playerKillComboLastCall < 850 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo850.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo800
                            else if ( ( RunningCombo > 799 ) && ( _playerKillComboLastCall < 800 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo800.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo750
                            else if ( ( RunningCombo > 749 ) && ( _playerKillComboLastCall < 750 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo750.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo700
                            else if ( ( RunningCombo > 699 ) && ( _playerKillComboLastCall < 700 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo700.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo650
                            else if ( ( RunningCombo > 649 ) && ( _playerKillComboLastCall < 650 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo650.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo600
                            else if ( ( RunningCombo > 599 ) && ( _playerKillComboLastCall < 600 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo600.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo550
                            else if ( ( RunningCombo > 549 ) && ( _playerKillComboLastCall < 550 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo550.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo500
                            else if ( ( RunningCombo > 499 ) && ( _playerKillComboLastCall < 500 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo500.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo450
                            else if ( ( RunningCombo > 449 ) && ( _playerKillComboLastCall < 450 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo450.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo400
                            else if ( ( RunningCombo > 399 ) && ( _playerKillComboLastCall < 400 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo400.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo350
                            else if ( ( RunningCombo > 349 ) && ( _playerKillComboLastCall < 350 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo350.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo300
                            else if ( ( RunningCombo > 299 ) && ( _playerKillComboLastCall < 300 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo300.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo250
                            else if ( ( RunningCombo > 249 ) && ( _playerKillComboLastCall < 250 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo250.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo200
                            else if ( ( RunningCombo > 199 ) && ( _playerKillComboLastCall < 200 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo200.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo150
                            else if ( ( RunningCombo > 149 ) && ( _playerKillComboLastCall < 150 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo150.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo100
                            else if ( ( RunningCombo > 99 ) && ( _playerKillComboLastCall < 100 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo100.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                            //Combo50
                            else if ( ( RunningCombo > 49 ) && ( _playerKillComboLastCall < 50 ) )
                            {
                                SubSystem<AudioMgr>.Instance.Announcer.Combo50.Play();
                                _playerKillComboLastCall = RunningCombo;
                            }
                        }
                        else
                        {
                            _playerKillComboLastCall = RunningCombo;
                        }
                    }
                }
                else if ( RunningCombo < _playerKillComboLastCall )
                {
                    // A drop, as from a break, resets the marker so milestones can play again on
                    // the next climb.
                    _playerKillComboLastCall = 0;
                }

                //ComboContinuing
                if ( RunningCombo > _playerComboLastCall )
                {
                    // _nextComboContinuingCombo is an absolute combo count and is not reset when the combo
                    // breaks, so after a break the combo must climb back past it. The threshold
                    // advances even when the announcer is off, and this cue is not gated by the
                    // tutorial.
                    if ( RunningCombo >= _nextComboContinuingCombo )
                    {
                        if ( SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled )
                            SubSystem<AudioMgr>.Instance.Announcer.ComboContinuing.Play();

                        _nextComboContinuingCombo += UnityEngine.Random.Range(128, 255);
                    }
                }

                // Recorded on every frame the player hasn't failed, whatever happened above.
                _playerComboLastCall = RunningCombo;
            }

            if (!_isMusicFinished)
            {
                // The music counts as finished only when it stops without a failure, since a
                // failure pauses it too.
                _isMusicFinished = !SubSystem<AudioMgr>.Instance.IsMusicPlaying && !_playerFailed;
                if (_isMusicFinished)
                {
                    _musicFinishedTime = Time.time;
                }
            }

            // With ClearDelay at 0, a failure ends the round once more than FailTimeBuffer seconds
            // of Time.time have passed, and a finished song ends it on the first later frame where
            // Time.time has moved on.
            bool endFailAudio = _playerFailed && Mathf.Max(ClearDelay, FailTimeBuffer) < Time.time - _failTime;
            bool endAudio = _isMusicFinished && ClearDelay < Time.time - _musicFinishedTime;

            if (endAudio || endFailAudio)
            {
                // Passing false lets End log Pass or Failed according to HasFailed.
                End(false);
            }

            // A rising BeatPulse re-arms beat counting, and a fall after that counts as one wrap.
            // _beatTickIter starts at 1 in Begin, so the fifth wrap brings it to 6 and plays Go,
            // outside the tutorial.
            if (_lastPlaybackTime < PlaybackPosition)
            {
                _isFirstBeat = true;
            }

            if (_lastPlaybackTime > SubSystem<GameplayMgr>.Instance.PlaybackPosition)
            {
                if (_isFirstBeat)
                {
                    _beatTickIter++;
                    if (_beatTickIter == 6 && !TutorialSystem)
                        SubSystem<AudioMgr>.Instance.Announcer.Go.Play();
                }
                _isFirstBeat = false;
            }
            _lastPlaybackTime = PlaybackPosition;
        }   // END if (isPlaying && isRunning)

    }   // END public void Update()


	/// <summary>
	/// Only Update sets this; until a landscape reading arrives, it holds the field's default
	/// value.
	/// </summary>
	public ScreenOrientation LastKnownLandscapeOrientation {
		get { return _lastKnownLandscapeOrientation; }
		protected set	{ _lastKnownLandscapeOrientation = value; }
	}

    /// <summary>
    /// Always 0, so the end delays in Update depend only on FailTimeBuffer and the passage of
    /// Time.time.
    /// </summary>
    public float ClearDelay
    {
        get
        {
            return 0f;
        }
    }

    // marks the round as running once the song begins playing
    void Song_OnPlayMusicSourceStarted(bool success)
    {
        // The success flag is ignored, so the round starts running whatever value the callback
        // passes.
        isRunning = true;
    }
}   // END public class GameplayMgr
