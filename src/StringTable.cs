/*
 * A central table of string constants, grouped into nested static classes: input button names,
 * path fragments and file extensions, material property names, script command keywords and XML tag
 * names. Keeping them here means each spelling lives in one place. Most members are const and
 * cannot change at run time. ID and Buttons.ToggleAutoPlay are static fields instead, so they are
 * assigned when the type is initialised and read at run time.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public static class StringTable
{
    /// <summary>
    /// An anti-cheat ObscuredString rather than a const, so its value is kept obscured in memory.
    /// VersionInfo uses this value as the starting value of its dex hash, library hash and
    /// package-name fields. PackageName compares against it to decide whether signatures still need
    /// loading, so it must never equal a real package name.
    /// </summary>
    public static ObscuredString ID = "123SA12JKAS";

    /// <summary>
    /// Input button name strings. Each value equals its member name except ServiceCredit, whose
    /// value is FullCredit, so searching the code by value finds a different word than searching by
    /// member.
    /// </summary>
    public static class Buttons
    {
        public const string InsertTestCredit        = "InsertTestCredit";
        public const string OperatorMenu            = "OperatorMenu";
        public const string OperatorMenuAlt         = "OperatorMenuAlt";
        public const string Credit                  = "Credit";
        public const string ServiceCredit           = "FullCredit";
        public const string Notch                   = "Notch";
        public const string Test1Ticket             = "Test1Ticket";
        public const string Test2Tickets            = "Test2Tickets";
        public const string Test5Tickets            = "Test5Tickets";
        /// <summary>
        /// Declared static rather than const, unlike its neighbours. It can therefore be reassigned
        /// at run time, but it cannot be used where a constant is required, such as a switch case
        /// label.
        /// </summary>
        public static string ToggleAutoPlay = "ToggleAutoPlay";
    }

    /// <summary>
    /// Path fragments, URL prefixes and file extensions. The folder constants start with a forward
    /// slash and, apart from AvatarFolderPath, also end with one. They can therefore be placed
    /// between a base directory and a file name without adding separators.
    /// </summary>
    public static class File
    {
        /// <summary>
        /// The member name is kept as it stands. The value is a single forward slash, and the
        /// backslash form is held separately below.
        /// </summary>
        public const string DirctorySeperator       = "/";
        /// <summary>
        /// Because of C# escaping, the value is one backslash character.
        /// </summary>
        public const string WindowsDirectorySeperator = "\\";
        /// <summary>
        /// A parent-directory step wrapped in slashes, so it can be appended directly to a
        /// directory path.
        /// </summary>
        public const string PreviousDirctory        = "/../";
        public const string FileBaseUrl             = "file://";
        public const string WebBaseUrl              = "http://";
        public const string SequenceFolderPath      = "/Sequences/";
        public const string AvatarFolderPath        = "/Avatars/Default";
        public const string MovieFolderPath         = "/Movies/";
        public const string ChartFolderPath         = "/Charts/";
        public const string ConfigFolderPath        = "/Config/";
        public const string GlobalConfigFileName    = "GlobalSettings.xml";
        public const string SequenceXMLFileExtension = ".sequence.xml";
        /// <summary>
        /// SequenceFileExtension and ChartXMLFileExtension hold the same .chart text, so a name
        /// ending in .chart matches both of them.
        /// </summary>
        public const string SequenceFileExtension   = ".chart";
        public const string ChartXMLFileExtension   = ".chart";
        public const string ChartStatsXMLFileExtension = ".stats";
        public const string PNGFileExtension        = ".png";
    }

    /// <summary>
    /// Names starting with an underscore, following Unity's shader property naming, so each must
    /// match the shader's declared property exactly. AlphaFloat holds _Intensity and RotationFloat
    /// holds _IndRotation, so these member names differ from the properties they refer to.
    /// </summary>
    public static class Parameters
    {
        public const string Color                   = "_Color";
        public const string BaseColor               = "_BaseColor";
        public const string HueColor                = "_HueColor";
        public const string HotColor                = "_HotColor";
        public const string FadeColor               = "_FadeColor";
        public const string AlphaColor              = "_AlphaColor";
        public const string AlphaFloat              = "_Intensity";
        public const string RotationFloat           = "_IndRotation";
        public const string MainTex                 = "_MainTex";
        public const string RimTex                  = "_RimTex";
        public const string SelTex                 = "_SelTex";
    }

    /// <summary>
    /// Lower-case keywords joined with underscores. Member LifebardEnable holds lifebar_enable, so
    /// its name and value are spelled differently.
    /// </summary>
    public static class ScriptCommands
    {
        public const string Message                 = "msg";
        public const string MessageClear            = "msg_clr";
        public const string AnnouncerCue            = "announcer_cue";
        public const string LifebardEnable          = "lifebar_enable";
    }

    /// <summary>
    /// Element names used in XML data. Changing a value changes the tag text this code refers to,
    /// so files that still use the old text would stop matching. Several member names differ from
    /// their values: BeatDuration holds EndBeatOffset, SampleQuantization holds ComboTickRate,
    /// QuantizationOffset holds ColorOffset and Audio holds BackgroundMusic.
    /// </summary>
    public static class XMLTag
    {
        public const string R                       = "R";
        public const string G                       = "G";
        public const string B                       = "B";
        public const string OverrideCover           = "OverrideCover";

        public const string GlobalSettings          = "GlobalSettings";
        public const string PerfectWindow           = "PerfectWindow";
        public const string PerfectHighlightStrength = "PerfectHighlightStrength";

        public const string ScoreWindow             = "ScoreWindow";

        public const string ScoreTimingDivision     = "ScoreTimingDivision";
        public const string ScoreTimingPointsPerDivision = "ScoreTimingPointsPerDivision";

        public const string ScorePositionDivision   = "ScorePositionDivision";
        public const string ScorePositionPointsPerDivision = "ScorePositionPointsPerDivision";

        public const string ScoreHoldPositionPointsPerDivision = "ScoreHoldPositionPointsPerDivision";

        public const string FlashDuration           = "FlashDuration";
        public const string FlashStrength           = "FlashStrength";
        public const string NoteJudgeInnerDistance  = "NoteJudgeInnerDistance";
        public const string NoteMaxJudgeDistance    = "NoteMaxJudgeDistance";
        public const string PositionIndicatorBlinkDuration = "PositionIndicatorBlinkDuration";
        public const string NoteFadeInBeatDuration  = "NoteFadeInBeatDuration";
        public const string NoteFadeOutBeatDuration = "NoteFadeOutBeatDuration";
        public const string OSXPlayerSyncOffset     = "OSXPlayerSyncOffset";
        public const string IPhonePlayerSyncOffset  = "IPhonePlayerSyncOffset";
        public const string WindowsPlayerSyncOffset = "WindowsPlayerSyncOffset";

        public const string VisibleNoteLimit        = "VisibleNoteLimit";
        public const string NoteMinVisibleTime      = "NoteMinVisibleTime";


        public const string ReRave                  = "ReRave";

        public const string Rate                    = "Rate";
        public const string Node                    = "Node";
        public const string Time                    = "Time";
        public const string Beat                    = "Beat";
        public const string BeatOffset              = "BeatOffset";
        public const string X                       = "X";
        public const string Y                       = "Y";
        public const string LeftX                   = "LeftX";
        public const string LeftY                   = "LeftY";
        public const string RightX                  = "RightX";
        public const string RightY                  = "RightY";
        public const string Size                    = "Size";
        public const string Path                    = "Path";
        public const string Delay                   = "Delay";
        public const string Interpolation           = "Interpolation";
        public const string Quantization            = "Quantization";
        public const string Half                    = "Half";
        public const string Quarter                 = "Quarter";
        public const string Eighth                  = "Eighth";
        public const string Sixteenth               = "Sixteenth";
        public const string Twelfth                 = "Twelfth";
        public const string TapNote                 = "TapNote";
        public const string HoldNote                = "HoldNote";
        public const string BeatDuration            = "EndBeatOffset";
        public const string SampleQuantization      = "ComboTickRate";
        public const string MultiTapNote            = "MultiTapNote";
        public const string Taps                    = "Taps";
        public const string Tap                     = "Tap";
        public const string Omni                    = "Omni";
        public const string Hold                    = "Hold";
        public const string Follow                  = "Follow";

        public const string NoteChart               = "NoteChart";
        public const string NoteChartStats          = "NoteChartStats";
        public const string Difficulty              = "Difficulty";
        public const string MaxScore                = "MaxScore";
        public const string Name                    = "Name";
        public const string Text                    = "Text";
        public const string Author                  = "Author";
        public const string Notes                   = "Notes";

        public const string BeatMarker              = "BeatMarker";
        public const string FreezeMarker            = "FreezeMarker";
        public const string QuantizationOffset      = "ColorOffset";
        public const string Cue                     = "Cue";
        public const string JumpTo                  = "JumpTo";

        public const string Sequence                = "Sequence";
        public const string Group                   = "Group";
        public const string Subtitle                = "Subtitle";
        public const string Label                   = "Label";
        public const string Genre                   = "Genre";
        public const string Url                     = "Url";
        public const string BackgroundImage         = "BackgroundImage";
        public const string Events                  = "Events";
        /// <summary>
        /// The value uses the same spelling as the member name, so data files must spell the tag
        /// this exact way for it to match.
        /// </summary>
        public const string InitalBPM               = "InitalBPM";
        public const string BPM                     = "BPM";
        public const string Offset                  = "Offset";
        public const string Audio                   = "BackgroundMusic";
        public const string PreviewMusicStart       = "PreviewMusicStart";
        public const string PreviewMusicEnd         = "PreviewMusicEnd";
        public const string UserLabel               = "UserLabel";
        public const string ComboTickGlobalRate     = "ComboTickGlobalRate";
        public const string BackgroundEffect        = "BackgroundEffect";
        public const string MajorVersionRequired    = "MajorVersionRequired";
        public const string SequenceVersionRequired = "SequenceVersionRequired";
        public const string Version                 = "Version";

        public const string StartLife               = "StartLife";
        public const string MaxLife                 = "MaxLife";
        public const string MissLifeDrop            = "MissLifeDrop";
        public const string HitLifeGain             = "HitLifeGain";
        public const string PerfectLifeGain         = "PerfectLifeGain";
        public const string TickLifeGain            = "TickLifeGain";
        public const string TickLifeDrop            = "TickLifeDrop";

        public const string MatureContent           = "MatureContent";
        public const string ReleaseDay              = "ReleaseDay";
        public const string ReleaseMonth            = "ReleaseMonth";
        public const string ReleaseYear             = "ReleaseYear";
    }
}
