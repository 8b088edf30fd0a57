/*
 * Drives the title screen. Init builds eight localized buttons, each bound to a handler.
 * EnterState enables them, starts the title music and announcer, triggers ads and checks awards.
 * Most handlers disable every button, play a sound and move the owning state machine to another
 * state, so a second press cannot start a second transition. While the state is active it listens
 * for login and logout and reacts by going to AutoUpdate. ExitState removes those listeners, stops
 * the music loops and destroys ad banners.
 */
using System.Collections.Generic;
using UnityEngine;

/*************************************************************************************************************/
public class MainMenu : State<MainMenu>
{
	/*========================================================================================================*/
	public StateMachine SubUserAccountSM;
	public StateMachine SubAddFriendSM;
	public StateMachine SubCreateTeamSM;

	public Btn BtnHowToPlay;
	public Btn BtnStart;
	public Btn BtnScores;
	public Btn BtnAwards;
	public Btn BtnMarketplace;
	public Btn BtnWebsite;
	public Btn BtnSettings;
	public Btn BtnUpdate;

	/*--------------------------------------------------------------------------------------------------------*/
	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		// Each button pairs a label with the handler called when pressed; the label is given a
		// delegate that looks up a localization key. Init must run before EnterState, since
		// SetAllButtonsEnabled touches every button field.
		this.BtnHowToPlay = new Btn(new Label2(delegate { return Localize.GetText("HOW_TO_PLAY_BTN"); } ),		ChooseHowToPlay);
		this.BtnStart = new Btn(new Label2(delegate { return Localize.GetText("START_BTN"); } ),				ChooseStart);
		this.BtnScores = new Btn(new Label2(delegate { return Localize.GetText("SCORES_BTN"); } ),				ChooseScores);
		this.BtnAwards = new Btn(new Label2(delegate { return Localize.GetText("AWARDS_BTN"); } ),				ChooseAwards);
		this.BtnMarketplace = new Btn(new Label2(delegate { return Localize.GetText("MARKETPLACE_BTN"); } ),	ChooseMarketplace);
		this.BtnWebsite = new Btn(new Label2(delegate { return Localize.GetText("WEBSITE_BTN"); } ),			ChooseWebsite);
		this.BtnSettings = new Btn(new Label2(delegate { return Localize.GetText("SETTINGS_BTN"); } ),			ChooseSettings);
		this.BtnUpdate = new Btn(new Label2(delegate { return Localize.GetText("UPDATE_BTN"); } ),				OnUpdatePressed);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	private void SetAllButtonsEnabled(bool enable)
	{
		// Covers the eight buttons built in Init. A new button must be added here, or it will not
		// follow the others when a transition disables them.
		this.BtnHowToPlay.Enabled = enable;
		this.BtnStart.Enabled = enable;
		this.BtnScores.Enabled = enable;
		this.BtnAwards.Enabled = enable;
		this.BtnMarketplace.Enabled = enable;
		this.BtnWebsite.Enabled = enable;
		this.BtnSettings.Enabled = enable;
		this.BtnUpdate.Enabled = enable;
	}

	/*--------------------------------------------------------------------------------------------------------*/
	protected void OnUpdatePressed(Btn pressed)
	{
		// Buttons are disabled before the transition so no further press is handled while leaving;
		// EnterState enables them again on return.
		this.SetAllButtonsEnabled(false);
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

        this.StateMachine.GotoState(State<AutoUpdate>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseHowToPlay(Btn pressed)
	{
        this.SetAllButtonsEnabled(false);
		bool didPlaySFX = SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

        // Uses the first tutorial song that is accessible and has an easy chart. Songs without an
        // easy chart are skipped, and the break ends the search once GameplayMgr is configured.
        foreach (Song song in SubSystem<LibraryMgr>.Instance.TutorialSongs)
		{
	        if (song.IsAccessible)
            {
				Chart tutorialChart = song.EasyChart;

				if (tutorialChart != null)
				{
	                // set the GameplayMgr's currently selected song
	                SubSystem<GameplayMgr>.Instance.Configure(tutorialChart);
	            		break;
				}
			}				
        }

        // Tutorial play starts only when GameplayMgr holds a chart; otherwise the buttons disabled
        // above are re-enabled so the menu stays usable without leaving the state.
        if (SubSystem<GameplayMgr>.Instance.CurrentChart != null)
        {
            // as a flag to tell the system we're tutorializing...
            SubSystem<GameplayMgr>.Instance.TutorialSystem = true;

            // go play...
            State<Settings>.Instance.StateMachine.GotoState(State<PlaySong>.Instance);
        }
        else
        {
            this.SetAllButtonsEnabled(true);
        }
	}
	
	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseSettings(Btn pressed)
	{
		this.SetAllButtonsEnabled(false);
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

		this.StateMachine.GotoState(State<Settings>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseStart(Btn pressed)
	{
		// Unlike the other handlers, plays the announcer line and the start sound before disabling
		// the buttons.
		SubSystem<AudioMgr>.Instance.Announcer.TitleScreen_StartGame.Play();
		SubSystem<AudioMgr>.Instance.SFX.Start.Play();
		
		this.SetAllButtonsEnabled(false);
		this.StateMachine.GotoState(State<SongSelect>.Instance);
	}
	
	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseWebsite(Btn pressed)
	{
        this.SetAllButtonsEnabled(false);
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

		this.StateMachine.GotoState(State<ReRaveDotCom>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseScores(Btn pressed)
	{
        this.SetAllButtonsEnabled(false);
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

		this.StateMachine.GotoState(State<ScoreOverview>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseAwards(Btn pressed)
	{
		// Plays the error sound only; the buttons stay enabled and the state does not change.
		SubSystem<AudioMgr>.Instance.SFX.Error.Play();
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseMarketplace(Btn pressed)
	{
		// Buttons stay enabled and no state change happens here; opening is handed to
		// Marketplace.Instance along with the text from Game.StringHolder.
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

	    Marketplace.Instance.RequestOpenMarketplace(Game.StringHolder.Text);
	}
	
	/*--------------------------------------------------------------------------------------------------------*/
	public void ChooseCredits(Btn pressed)
	{
		// Follows the same disable, sound, transition pattern, though no button built in Init is
		// bound to this method.
		this.SetAllButtonsEnabled(false);
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

		this.StateMachine.GotoState(State<Credits>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public override void ExitState(StateBase nextState)
	{
		// Mirrors the subscriptions in EnterState, so each visit adds the handler once and account
		// changes after leaving no longer move this state machine.
		SubSystem<UserAccountMgr>.Instance.OnLogin -= HandleUserAccountMgr_OnLoginChanged;
		SubSystem<UserAccountMgr>.Instance.OnLogout -= HandleUserAccountMgr_OnLoginChanged;

		SubSystem<AudioMgr>.Instance.MusicLoops.Stop();
		SubSystem<AdsMgr>.Instance.DestoryAllBanners();

		base.ExitState(nextState);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	private void HandleUserAccountMgr_OnLoginChanged()
	{
		// Fires on both login and logout while the menu is active; either change plays the back
		// sound and sends the state machine to AutoUpdate.
		SubSystem<AudioMgr>.Instance.SFX.Back.Play();
		this.StateMachine.GotoState(State<AutoUpdate>.Instance);
	}

	/*--------------------------------------------------------------------------------------------------------*/
	public override void EnterState(StateBase priorState)
	{
		// Subscribed before base.EnterState so account changes are caught for the whole time the
		// menu is shown; ExitState removes both.
		SubSystem<UserAccountMgr>.Instance.OnLogin += HandleUserAccountMgr_OnLoginChanged;
		SubSystem<UserAccountMgr>.Instance.OnLogout += HandleUserAccountMgr_OnLoginChanged;

		base.EnterState(priorState);

		// Ads are requested on every entry into the menu; any banners are destroyed again in
		// ExitState.
		List<AdType> triggers = SubSystem<AdsMgr>.Instance.TriggerAds("MainMenu.EnterState", true, false);

		// setup the music and play it
		SubSystem<AudioMgr>.Instance.MusicLoops.Title.Play();
		SubSystem<AudioMgr>.Instance.Announcer.TitleScreen_Attract.Play();

		// activate the buttons as we arrive...
		this.SetAllButtonsEnabled(true);

		// check for awards when arriving at the Main Menu
		bool wasClickAchieved = SubSystem<AwardsMgr>.Instance.CheckAwards(AwardCheckTriggers.OnEnterMainMenu);
	}
}
