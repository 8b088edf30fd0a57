/*
 * Drives the song-selection screen from the SongSelect state. Entering the state shows the panel
 * after DelayShow seconds, and exiting hides it at once. DoShow binds labels, filters, difficulty
 * toggles and buttons to the state. After a quarter-second delay, SetupCovers binds and rebuilds
 * the cover list and links the scroll bar to it. Each active frame refreshes the song details,
 * tints the cover shadow by the preferred difficulty, and shows either the cover list or the
 * empty-list text.
 */
using System;

using UnityEngine;
using Random = UnityEngine.Random;

public class UIXSongSelect : UIXPanel
{
	public float DelayShow;
    public UIXLabel WindowTitleLbl;

    public UIXLabel SongTitleLbl;
    public UIXLabel SongArtistLbl;
    public UIXLabeledButton SelectBtn;
    public UIXLabel LblBPM;
    public UIXLabel LblBPMValue;
    public UIXButton LeftBtn;
    public UIXButton RightBtn;
	
	public UIXLabel LblEmptyListTitle;
	public UIXLabel LblEmptyListSubtitle;

    public UIXLabeledToggle TglFreeFilter;
    public UIXLabeledToggle TglPremiumFilter;
    public UIXLabeledToggle TglSubcriptionFilter;

    public UIXDifficultySelectionToggle TglEasy;
    public UIXDifficultySelectionToggle TglHard;
    public UIXDifficultySelectionToggle TglMaster;
    public UIXDifficultySelectionToggle TglWild;

    public UIXPopupToggleGroup PopupTglSort;
    public UIXWrappedSongSelectList LstCovers;
    public UISprite SelectedCoverShadow;
    public UIXSongScroll SongScroll;

    public UIXLabeledButton RandomBtn;
    public UIXLabeledButton BackBtn;

	public GameObject EmptySongListText;
	
	public void OnPopupPressed()
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play(null);
	}
	
    protected override void DelayedInit() {
        base.DelayedInit();
        SongSelect songSelectState = State<SongSelect>.Instance;

        songSelectState.OnEnterState += OnEnterState;
        // Exiting hides with zero delay, unlike entering, which waits DelayShow.
        songSelectState.OnExitState += (StateBase callerState, StateBase priorState) => { Hide(0f, false); };
    }

    private void OnEnterState(StateBase callingState, StateBase priorState) {
        // DoShow, which does the binding, is reached through Show and not called here directly.
        Show(DelayShow);
    }
    
    protected override void DoShow() {
        base.DoShow();
        SongSelect songSelectState = State<SongSelect>.Instance;

        WindowTitleLbl.Bind(songSelectState.LblWindowTitle);

        SongTitleLbl.Bind(songSelectState.LblSongTitle);
        SongArtistLbl.Bind(songSelectState.LblSongArtist);
        PopupTglSort.Bind(songSelectState.PopupTglGroupSort);
		
		LblEmptyListTitle.Bind(songSelectState.LblEmptyListTitle);
		LblEmptyListSubtitle.Bind(songSelectState.LblEmptyListSubtitle);
        
        TglFreeFilter.Bind(songSelectState.TglFilterFree);
        TglPremiumFilter.Bind(songSelectState.TglFilterPremium);
        TglSubcriptionFilter.Bind(songSelectState.TglFilterSubscription);

        TglEasy.Bind(songSelectState.TglEasy);
        TglHard.Bind(songSelectState.TglHard);
        TglMaster.Bind(songSelectState.TglMaster);
        TglWild.Bind(songSelectState.TglWild);

        LblBPM.Bind(songSelectState.LblBPM);
        LblBPMValue.Bind(songSelectState.LblSongBPM);

        RandomBtn.Bind(songSelectState.BtnRandom);
        SelectBtn.Bind(songSelectState.BtnSelectSong);
        
        // Invoke looks the method up by name, so renaming SetupCovers without changing this string
        // silently stops the covers from appearing.
        Invoke("SetupCovers", 0.25f);
        
        LeftBtn.Bind(songSelectState.BtnSelectLeft);
        RightBtn.Bind(songSelectState.BtnSelectRight);

        BackBtn.Bind(songSelectState.BtnBack);
    }
    
    /// <summary>
    /// SongScroll.Bind hooks its events only once, so showing the panel again only rebinds,
    /// rebuilds and reshows the cover list.
    /// </summary>
    void SetupCovers() {
        SongSelect songSelectState = State<SongSelect>.Instance;
        LstCovers.Bind(songSelectState.LstCovers);
        SongScroll.Bind(songSelectState.LstCovers);
        LstCovers.Rebuild();
        LstCovers.Show();
    }
    
    protected override void ActiveUpdate() {
        base.ActiveUpdate();
        SongTitleLbl.Refresh();
        SongArtistLbl.Refresh();
        LblBPMValue.Refresh();
        LblBPM.Refresh();
        TglFreeFilter.Refresh();

        if (SelectedCoverShadow.NotNull()) {
            // The shadow is recoloured every frame, so a change of preferred difficulty shows
            // without rebinding.
            SelectedCoverShadow.color = SubSystem<GameplayMgr>.Instance.GetDifficultyUIColor(SubSystem<UserAccountMgr>.Instance.PreferredDifficulty);
        }
		
		// The active flags are compared first so SetActive runs only when the list's empty state
		// has changed.
		if(State<SongSelect>.Instance.SongListEmtpy == true)
		{
			if(LstCovers.gameObject.active == true)
			{
				LstCovers.gameObject.SetActive(false);
			}
		}else if(State<SongSelect>.Instance.SongListEmtpy == false)
		{
			if(LstCovers.gameObject.active == false)
			{
				LstCovers.gameObject.SetActive(true);	
			}
		}
		
		// The empty-list text is always in the opposite state to the cover list: shown exactly
		// when SongListEmtpy is true.
		if(State<SongSelect>.Instance.SongListEmtpy == false)
		{
			if(EmptySongListText.gameObject.active == true)
			{
				EmptySongListText.gameObject.SetActive(false);
			}	
		}else
		{
			if(EmptySongListText.gameObject.active == false)
			{
				EmptySongListText.gameObject.SetActive(true);	
			}	
		}
    }

    protected override void DoHide(bool instant) {
        base.DoHide(instant);
    }
}
