/*
 * Shows the end-of-song results panel while the Results_Ready state is active. DelayedInit
 * subscribes to that state's enter and exit events. Entering binds the labels, buttons and cover
 * to the state's fields, fills the graphs, colours the headings by difficulty and shows the panel.
 * Exiting hides the cover and the panel. ActiveUpdate polls the state every frame to toggle the
 * new-record marker and rebind the other-user best-score widgets, so those can change after the
 * panel opens.
 */
using UnityEngine;

public class UIXSongResults : UIXPanel {
    public UIXLabel WindowTitleLbl;

    public UIXLabel SongTitleLbl;
    public UIXLabel SongArtistLbl;
    public UIXLabeledButton BtnReplay;
    public UIXLabeledButton BtnContinue;
    public UIXAlbumCover AlbumCover;
    public UIXResultsGrade ResultGrade;
    public UIXPlacementGraph PlacementGraph;
    public UIXTimingGraph TimingGraph;

    public UIXLabel NotesHitLbl;
    public UIXLabel NotesHitValueLbl;
    public UIXLabel MaxComboLbl;
    public UIXLabel MaxComboValueLbl;
    public UIXLabel ScoreGainLbl;
    public UIXLabel ScoreGainValueLbl;
    public UIXLabel TotalScoreLbl;
    public UIXLabel TotalScoreValueLbl;
    public GameObject NewRecordObj;
    public UIXLabel NewRecordLbl;
    public UIXButton BtnRankingsPopup;
    public UIXButton BtnShare;
    public GameObject ContinueButton;

    public UIXLabel OtherUsersBestTitleLbl;
    public UIXLabel OtherUsersNameLbl;
    public UIXLabel OtherUsersBestScoreLbl;

    public UIXFlag OtherUsersFlag;
    
    public UIXButton BtnOtherUserStat;

    /*** UIXBehavior ***/
    protected override void DelayedInit() {
        base.DelayedInit();

        // From here on the panel's visibility follows the state: entering shows it and exiting
        // hides it.
        State<Results_Ready>.Instance.OnEnterState += OnEnterState;
        State<Results_Ready>.Instance.OnExitState += OnExitState;
    }
    
    private void OnExitState(StateBase callingState, StateBase nextState) {
        // The cover is hidden on its own because OnEnterState shows it on its own, apart from the
        // panel.
        AlbumCover.Hide(0f, true);
        Hide();
    }
    

    /*** UIXPanel ***/
    private void OnEnterState(StateBase callingState, StateBase priorState)
    {
        // This redraw happens before the rebinding below, so it draws whatever the label was bound
        // to on the previous entry.
        WindowTitleLbl.Refresh();
        Results_Ready resultsRdy = State<Results_Ready>.Instance;

        WindowTitleLbl.Bind(resultsRdy.LblWindowTitle);

        SongTitleLbl.Bind(resultsRdy.LblSongTitle);
        SongArtistLbl.Bind(resultsRdy.LblSongArtist);
        NotesHitLbl.Bind(resultsRdy.LblNotesHit);
        NotesHitValueLbl.Bind(resultsRdy.LblNotesHitValue);
        MaxComboLbl.Bind(resultsRdy.LblMaxCombo);
        MaxComboValueLbl.Bind(resultsRdy.LblMaxComboValue);
        ScoreGainLbl.Bind(resultsRdy.LblScoreGain);
        ScoreGainValueLbl.Bind(resultsRdy.LblScoreGainValue);
        TotalScoreLbl.Bind(resultsRdy.LblTotalScore);
        TotalScoreValueLbl.Bind(resultsRdy.LblTotalScoreValue);
        NewRecordLbl.Bind(resultsRdy.LblNewRecord);
        
        BtnReplay.Bind(resultsRdy.BtnReplay);
        BtnContinue.Bind(resultsRdy.BtnContinue);
        // The cover needs both the song and the difficulty, and it is shown right after binding so
        // it appears together with the panel data.
        AlbumCover.Bind(resultsRdy.ResultSong, resultsRdy.ResultDifficulty);
        AlbumCover.Show();
        BtnOtherUserStat.Bind(resultsRdy.BtnChangeOtherUser);
        
        // The graphs receive plain values and copies of label text rather than bindings. They
        // reflect the state as of entering and are not redrawn if it later changes.
        TimingGraph.Set(resultsRdy.ResultEarlyTiming, resultsRdy.ResultLateTiming, resultsRdy.ResultTiming, resultsRdy.LblTiming.text);
        PlacementGraph.Set(resultsRdy.ResultPlacement, resultsRdy.LblPlacement.text);
        ResultGrade.Set(resultsRdy.ResultDifficulty, resultsRdy.ResultGrade, resultsRdy.LblDifficulty.text);
        
        BtnRankingsPopup.Bind(resultsRdy.BtnRankingPopup);
        BtnShare.Bind(resultsRdy.BtnShare);
        
        // Runs after binding, so the headings take the colour of the result's difficulty and not
        // of any earlier entry.
        RefreshDifficulty(resultsRdy.ResultDifficulty);

        Show();
    }
    
    protected void RefreshDifficulty(Song.Difficulty difficulty)
    {
        // Only the three heading labels take the difficulty colour; their value labels keep their
        // own colours.
        Color difficultyColor = SubSystem<GameplayMgr>.Instance.GetDifficultyUIColor(difficulty);
        NotesHitLbl.SetColor(difficultyColor);
        MaxComboLbl.SetColor(difficultyColor);
        ScoreGainLbl.SetColor(difficultyColor);
		AlbumCover.SetDifficulty(difficulty);
    }

	protected override void ActiveUpdate()
    {
        base.ActiveUpdate();
        Results_Ready resultsRdy = State<Results_Ready>.Instance;

        // SetActive is called only when the marker disagrees with IsNewRecord. For example, if the
        // marker is active and IsNewRecord is false, it is switched off once and then left alone.
        if (NewRecordObj.NotNull())
        {
            if (NewRecordObj.activeSelf)
            {
                if (!resultsRdy.IsNewRecord)
                {
                    NewRecordObj.SetActive(false);
                }
            }
            else
            {
                if (resultsRdy.IsNewRecord)
                {
                    NewRecordObj.SetActive(true);
                }
            }
        }
        
        // Rebinding every frame picks up whichever other-user labels the state exposes at that
        // moment, without waiting for the state to be re-entered.
        OtherUsersBestTitleLbl.Bind(resultsRdy.LblOtherUserTitle);
        OtherUsersNameLbl.Bind(resultsRdy.LblOtherUserName);
        OtherUsersBestScoreLbl.Bind(resultsRdy.LblOtherUserScore);

        OtherUsersFlag.Refresh(resultsRdy.CurrentLeaderCountry);
    }
}
