/*
 * Defines the sub-states of the song details screen, as states run by the StateMachine they are
 * given. SongDetails_Base is an empty resting state. Every back handler here sends the machine to
 * it. SongDetails_Info takes the selected song and difficulty from State<SongDetails> on entry and
 * shows them through label delegates. SongDetails_Options reads and writes the user's announcer,
 * note skin and note limiter settings directly on SubSystem<UserAccountMgr>. The two ranking
 * states are mirror images that swap to each other between the friends and global leaderboards.
 */
using UnityEngine;


/// <summary>
/// Holds no behaviour of its own. Info, Options and both ranking states return here from
/// OnBackPressed, so it is the state the sub-machine sits in while no popup is open.
/// </summary>
public class SongDetails_Base : State<SongDetails_Base>
{
    // Just there for the sub-state machine.
}


/// <summary>
/// Read-only song popup. The header labels return fixed localized text. The value labels return
/// text built from CurrentSong, or an empty string while no song is set, so the song assigned in
/// EnterState is what they show.
/// </summary>
public class SongDetails_Info : Common_Back<SongDetails_Info>
{
    public Label2 LblWindowTitle;
    public Label2 LblSongTitleHeader;
    public Label2 LblSongArtistHeader;
    public Label2 LblSongLabelHeader;
    public Label2 LblSongGenreHeader;
    public Label2 LblSongBPMHeader;
    public Label2 LblTotalLocalPlaysHeader;
    public Label2 LblTotalGlobalPlaysHeader;
    public Label2 LblPopularityHeader;

    public Label2 LblSongTitle;
    public Label2 LblSongSubTitle;
    public Label2 LblSongArtist;
    public Label2 LblSongLabel;
    public Label2 LblSongGenre;
    public Label2 LblSongBPM;
    public Label2 LblSongURL;
    public Label2 LblTotalLocalPlays;
    public Label2 LblTotalGlobalPlays;
    public Label2 LblPopularity;

    /// <summary>
    /// Both fields are copied from State&lt;SongDetails&gt; on each entry. CurrentSong stays null
    /// until the state has been entered once.
    /// </summary>
    protected Song CurrentSong;
    protected Song.Difficulty CurrentDifficulty;


    #region Accessors

    /// <summary>
    /// Returns null when no song is set, as well as whatever CoverTexture holds for the song.
    /// </summary>
    public Texture2D CurrentCover
    {
        get { return (CurrentSong != null ? CurrentSong.CoverTexture : null); }
    }

    public Song Song
    {
        get { return CurrentSong; }
    }

    public Song.Difficulty Difficulty
    {
        get { return CurrentDifficulty; }
    }

    #endregion //Accessors


    #region StateBase

    public override void EnterState(StateBase priorState)
    {
        // OnBackPressed disables the back button, so it must be re-enabled on every entry or the
        // popup could not be closed on a later visit.
        BtnBack.Enabled = true;

        // The selection is read again on each entry rather than in Init, so reopening the popup
        // shows whichever song is selected now.
        CurrentSong = State<SongDetails>.Instance.SelectedSong;
        CurrentDifficulty =  State<SongDetails>.Instance.SelectedSongDifficulty;

        // The open sound plays before base.EnterState. The matching close sound is in ExitState,
        // so it plays however the state is left.
        SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();

        base.EnterState(priorState);
    }

    /*****************************************************************************
     *
     * <summary>
     *      Called when exiting a state, as the StateMachine moves from
     *      this state to another.
     * </summary>
     *
     *****************************************************************************/
    public override void ExitState(StateBase nextState)
    {
        SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();

        base.ExitState(nextState);
    }
    #endregion //StateBase

    #region State<T>

    /*****************************************************************************
     *
     * <summary>
     *      Initializes the instance.
     * </summary>
     * 
     * <param name="sm">
     *      The StateMachine this State belongs to.
     * </param>
     *
     *****************************************************************************/
    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        // Header labels only look up localization keys and do not depend on the current song.
        LblWindowTitle = new Label2(delegate() { return Localize.GetText("SONG_INFO_TITLE"); });
        LblSongTitleHeader = new Label2(delegate() { return Localize.GetText("SONG_TITLE_LBL"); });
        LblSongArtistHeader = new Label2(delegate() { return Localize.GetText("SONG_ARTIST_LBL"); });
        LblSongLabelHeader = new Label2(delegate() { return Localize.GetText("SONG_LABEL_LBL"); });
        LblSongGenreHeader = new Label2(delegate() { return Localize.GetText("SONG_GENER_LBL"); });
        LblSongBPMHeader = new Label2(delegate() { return Localize.GetText("SONG_BPM_LBL"); });
        LblTotalLocalPlaysHeader = new Label2(delegate() { return Localize.GetText("SONG_LOCAL_PLAYS_LBL"); });
        LblTotalGlobalPlaysHeader = new Label2(delegate() { return Localize.GetText("SONG_GLOBAL_PLAYS_LBL"); });
        LblPopularityHeader = new Label2(delegate() { return Localize.GetText("SONG_POPULARITY_LBL"); });

        // The subtitle is appended in parentheses only when it is non-empty. For example, Title2
        // "Foo" with SubTitle "Remix" gives "Foo (Remix)", and with an empty or null SubTitle
        // gives "Foo".
        LblSongTitle = new Label2(delegate()
        {
            return (CurrentSong != null
                ? CurrentSong.Title2 + (!string.IsNullOrEmpty(CurrentSong.SubTitle) ? " (" + CurrentSong.SubTitle + ")" : string.Empty)
                : string.Empty);
        });
        LblSongArtist = new Label2(delegate()
        {
            return (CurrentSong != null ? CurrentSong.Artist2 : string.Empty);
        });
        LblSongLabel = new Label2(delegate()
        {
            return (CurrentSong != null ? CurrentSong.Label : string.Empty);
        });
        LblSongGenre = new Label2(delegate()
        {
            return (CurrentSong != null ? CurrentSong.Genre2 : string.Empty);
        });
        // Shows a range when the song's BPM varies. For example, MinBpm 120 and MaxBpm 140 give
        // "120-140", while equal values fall back to Bpm.ToString().
        LblSongBPM = new Label2(delegate()
        {
            return (CurrentSong != null ? (CurrentSong.MinBpm != CurrentSong.MaxBpm ? CurrentSong.MinBpm.ToString() + "-" + CurrentSong.MaxBpm.ToString() : CurrentSong.Bpm.ToString()) : string.Empty);
            });
        LblSongURL = new Label2(delegate()
        {
            return (CurrentSong != null ? CurrentSong.Url : string.Empty);
        });
        LblTotalLocalPlays = new Label2(delegate()
        {
            return (CurrentSong != null ? CurrentSong.LocalPlayCount.ToString() : string.Empty);
        });
        // The global plays label shows PlaysSinceSync, not a separate global total.
        LblTotalGlobalPlays = new Label2(delegate()
        {
            return (CurrentSong != null ? CurrentSong.PlaysSinceSync.ToString() : string.Empty);
        });
        // PopularityRank is cast to int and 1 is added before formatting, so a rank of 0 is passed
        // to StringHelper.Ordinal as 1.
        LblPopularity = new Label2(delegate()
        {
            return (CurrentSong != null ? StringHelper.Ordinal(1 + (int)CurrentSong.PopularityRank) : string.Empty);
        });
    }


    #endregion //State<T>

    protected override void OnBackPressed()
    {
        // The button is disabled before the transition and is re-enabled only by the next
        // EnterState.
        BtnBack.Enabled = false;
        StateMachine.GotoState(State<SongDetails_Base>.Instance);
    }

}


/// <summary>
/// Options popup. Every control reads its current value from SubSystem&lt;UserAccountMgr&gt; and
/// writes changes straight back, so a change is stored as soon as it is made and there is no apply
/// step on close.
/// </summary>
public class SongDetails_Options : Common_Back<SongDetails_Options>
{
    public Label2 LblWindowTitle;
    public Label2 LblCatagoryTitle;
    public Label2 LblNoteStyleGroup;
    public Label2 LblNoteStyleDesc;
    public Label2 LblAnnouncerGroup;
    public Label2 LblAnnouncerDesc;
    public Label2 LblNoteLimiterGroup;
    public Label2 LblNoteLimiterDesc;
    public Label2 LblNoteLimiterNumericValue;
    public Label2 LblNoteLimiterStateValue;

    public Toggle TglAnnouncer;
    public Toggle TglDefaultSkin;
    public Toggle TglInvertedSkin;
    public Toggle TglCellSkin;

    public TglGroup TglGroupSkins;

    public Btn BtnNoteLimiterUp;
    public Btn BtnNoteLimiterDown;

    /**************************************************************************
     * Initializes this State.
     * 
     * @param sm
     *      The StateMAchine this State belongs to.
     **************************************************************************/
    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        LblWindowTitle = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_TITLE");
        });
        LblCatagoryTitle = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_MODIFIERS_TITLE");
        });
        LblNoteStyleGroup = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_NOTE_STYLE_LBL");
        });
        LblNoteStyleDesc = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_NOTE_STYLE_DESC");
        });
        LblAnnouncerGroup = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_ANNOUNCER_LBL");
        });
        LblAnnouncerDesc = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_ANNOUNCER_DESC");
        });
        LblNoteLimiterGroup = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_NOTE_LIMITER_LBL");
        });
        LblNoteLimiterDesc = new Label2(delegate()
        {
            return Localize.GetText("OPTIONS_NOTE_LIMITER_DESC");
        });
        // Shows the raw limiter value, which the +/- buttons keep between 1 and 10.
        LblNoteLimiterNumericValue = new Label2(delegate()
        {
            return SubSystem<UserAccountMgr>.Instance.NoteLimiter.ToString();
        });
        // Classifies the limiter against GamePlayspace.LimitNotes. With LimitNotes 6, a value of 6
        // gives the default text, 4, 5, 7 or 8 give an empty string, and 3 or 9 give the expert
        // text.
        LblNoteLimiterStateValue = new Label2(delegate()
        {
            uint aNoteLimiter = SubSystem<UserAccountMgr>.Instance.NoteLimiter;

            if (aNoteLimiter == SubSystem<GameplayMgr>.Instance.GamePlayspace.LimitNotes)
            {
                return Localize.GetText("OPTIONS_NOTE_LIMITER_DEFAULT");
            }
            else if (aNoteLimiter >= SubSystem<GameplayMgr>.Instance.GamePlayspace.LimitNotes - 2
                && aNoteLimiter <= SubSystem<GameplayMgr>.Instance.GamePlayspace.LimitNotes + 2)
            {
                return string.Empty;
            }

            return Localize.GetText("OPTIONS_NOTE_LIMITER_EXPERT");
        });

        #region Buttons and Toggles

        // The label delegate returns null, so this toggle carries no caption of its own. The
        // setter plays a sound only while the state is active, so a change made while it is
        // inactive is silent. It then stores the value and returns the stored setting.
        TglAnnouncer = new Toggle(
            new Label2(delegate() { return null; }),
            delegate() { return SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled; },
            delegate(bool _isSelected)
            {
                if (IsActive)
                {
                    if (_isSelected)
                    {
                        SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
                    }
                    else
                    {
                        SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();
                    }
                }

                SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled = _isSelected;
                return SubSystem<UserAccountMgr>.Instance.AnnouncerEnabled;
            }
            );

        // Default counts as selected whenever NoteSkin is neither CELL_SKIN nor INVERTED_SKIN,
        // compared ignoring case. So a null or unrecognised skin name also shows as default.
        TglDefaultSkin = new Toggle(
            new Label2(delegate() { return Localize.GetText("DEFAULT_SKIN"); }),
            delegate() { return string.Compare("CELL_SKIN", SubSystem<UserAccountMgr>.Instance.NoteSkin, true) != 0 && string.Compare("INVERTED_SKIN", SubSystem<UserAccountMgr>.Instance.NoteSkin, true) != 0; },
            delegate(bool _isSelected)
            {
                // Only selection writes the setting. A deselection changes nothing and leaves the
                // newly selected toggle in the group to store its own skin name.
                if (_isSelected)
                {
                    SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
                    SubSystem<UserAccountMgr>.Instance.NoteSkin = "DEFAULT_SKIN";
                }

                return _isSelected;
            }
            );

        // Selected only when NoteSkin equals INVERTED_SKIN ignoring case. Selecting it stores that
        // exact string.
        TglInvertedSkin = new Toggle(
            new Label2(delegate() { return Localize.GetText("INVERTED_SKIN"); }),
            delegate() { return string.Compare("INVERTED_SKIN", SubSystem<UserAccountMgr>.Instance.NoteSkin, true) == 0; },
            delegate(bool _isSelected)
            {
                if (_isSelected)
                {
                    SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
                    SubSystem<UserAccountMgr>.Instance.NoteSkin = "INVERTED_SKIN";
                }

                return _isSelected;
            }
            );

        // Selected only when NoteSkin equals CELL_SKIN ignoring case. Selecting it stores that
        // exact string.
        TglCellSkin = new Toggle(
            new Label2(delegate() { return Localize.GetText("CELL_SKIN"); }),
            delegate() { return string.Compare("CELL_SKIN", SubSystem<UserAccountMgr>.Instance.NoteSkin, true) == 0; },
            delegate(bool _isSelected)
            {
                if (_isSelected)
                {
                    SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
                    SubSystem<UserAccountMgr>.Instance.NoteSkin = "CELL_SKIN";
                }

                return _isSelected;
            }
            );

        // Groups the three skin toggles, and the delegate hands the group TglDefaultSkin.
        TglGroupSkins = new TglGroup(new Toggle[] { TglDefaultSkin, TglInvertedSkin, TglCellSkin },

            delegate() { return TglDefaultSkin; }
            );

        // Raises the limiter by one up to 10, with a sound. At 10 or above nothing plays and the
        // value is rewritten to 10. For example, 9 becomes 10, 10 stays 10, and a stored 12
        // becomes 10.
        BtnNoteLimiterUp = new Btn(new Label2(delegate() { return "+"; }),
            delegate(Btn button)
            {
                uint aNoteLimiter = SubSystem<UserAccountMgr>.Instance.NoteLimiter;

                if (aNoteLimiter < 10)
                {
                    SubSystem<AudioMgr>.Instance.SFX.SettingUp.Play();
                    SubSystem<UserAccountMgr>.Instance.NoteLimiter = ++aNoteLimiter;
                }
                else
                {
                    SubSystem<UserAccountMgr>.Instance.NoteLimiter = 10;
                }
            });

        // Lowers the limiter by one down to 1, with a sound. At 1 or below nothing plays and the
        // value is rewritten to 1. For example, 2 becomes 1, 1 stays 1, and a stored 0 becomes 1.
        BtnNoteLimiterDown = new Btn(new Label2(delegate() { return "-"; }),
            delegate(Btn button)
            {
                uint aNoteLimiter = SubSystem<UserAccountMgr>.Instance.NoteLimiter;

                if (aNoteLimiter > 1)
                {
                    SubSystem<AudioMgr>.Instance.SFX.SettingDown.Play();
                    SubSystem<UserAccountMgr>.Instance.NoteLimiter = --aNoteLimiter;
                }
                else
                {
                    SubSystem<UserAccountMgr>.Instance.NoteLimiter = 1;
                }
            });

        #endregion //Buttons and Toggles
    }


    public override void EnterState(StateBase priorState)
    {
        // The back handler disables this button, so it is re-enabled on each entry.
        BtnBack.Enabled = true;

        // The skin group is reset on every entry, before the sounds and base.EnterState run.
        TglGroupSkins.Reset();

        // Entering plays both the announcer's options line and the popup open sound.
        SubSystem<AudioMgr>.Instance.Announcer.Options.Play();
        SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();

        base.EnterState(priorState);
    }

    /// <summary>
    /// The close sound plays here rather than in an ExitState override, so it is heard only when
    /// leaving through the back button.
    /// </summary>
    protected override void OnBackPressed()
    {
        SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
        BtnBack.Enabled = false;

        StateMachine.GotoState(State<SongDetails_Base>.Instance);
    }

}

/// <summary>
/// Friends leaderboard for the chart. The base class is told which list to use through
/// TypeOfLeaderboards. The swap button goes to SongDetails_SongGlobalRankings and back goes to
/// SongDetails_Base.
/// </summary>
public class SongDetails_SongFriendRankings : Common_ChartRankings<SongDetails_SongFriendRankings>
{
    public Label2 LblWindowTitle;

    /*************************************************************************
     * Initializes this State.
     * 
     * @param sm
     *      The StateMachine this State belongs to.
     *************************************************************************/
    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        LblWindowTitle = new Label2(delegate()
        {
            return Localize.GetText("FRIEND_RANKINGS");
        });
    }

    protected override void OnBackPressed()
    {
        StateMachine.GotoState(State<SongDetails_Base>.Instance);
    }

    protected override HighScoreLists TypeOfLeaderboards()
    {
        return HighScoreLists.Friends;
    }

    /// <summary>
    /// The swap button is labelled with the list it switches to, not the one shown.
    /// </summary>
    protected override string GetSwapLeaderboardLabel()
    {
        return Localize.GetText("GLOBAL_RANKINGS");
    }

    /// <summary>
    /// The swap button is disabled before moving to the global state, so it cannot issue a second
    /// transition from this state.
    /// </summary>
    protected override void OnSwapLeaderboardsPressed(Btn button)
    {
        BtnSwapLeaderboards.Enabled = false;
        StateMachine.GotoState(State<SongDetails_SongGlobalRankings>.Instance);
    }

}

/// <summary>
/// Global leaderboard for the chart, the mirror of SongDetails_SongFriendRankings. Its swap button
/// leads back to the friends list.
/// </summary>
public class SongDetails_SongGlobalRankings : Common_ChartRankings<SongDetails_SongGlobalRankings>
{
    public Label2 LblWindowTitle;

    /*************************************************************************
     * Initializes this State.
     * 
     * @param sm
     *      The StateMachine this State belongs to.
     *************************************************************************/
    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        LblWindowTitle = new Label2(delegate()
        {
            return Localize.GetText("GLOBAL_RANKINGS");
        });
    }

    protected override void OnBackPressed()
    {
        StateMachine.GotoState(State<SongDetails_Base>.Instance);
    }

    protected override HighScoreLists TypeOfLeaderboards()
    {
        return HighScoreLists.Global;
    }

    /// <summary>
    /// The label names the friends list because pressing the button switches to it.
    /// </summary>
    protected override string GetSwapLeaderboardLabel()
    {
        return Localize.GetText("FRIEND_RANKINGS");
    }

    protected override void OnSwapLeaderboardsPressed(Btn button)
    {
        // The button is disabled before the transition, as in the friends state.
        BtnSwapLeaderboards.Enabled = false;
        StateMachine.GotoState(State<SongDetails_SongFriendRankings>.Instance);
    }
}
