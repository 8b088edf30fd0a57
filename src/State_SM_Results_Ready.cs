/*
 * Results-screen states for sharing a result and browsing rankings. The share-options state builds
 * localized labels and buttons. A Twitter or Facebook press either starts a login and waits for
 * its callback, or sets a share method on the screenshot state and moves to it. The awaiting flags
 * record which login handlers are still subscribed, so ExitState can remove them. The screenshot
 * state must be configured before it is entered; its coroutine builds the post text, waits,
 * subscribes to the post-complete events, starts the share and returns to Results_Ready_Base. The
 * two ranking states differ only in which list they show, and each swaps to the other.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

//================================================================================
// Results_Ready_ShareOptions
//================================================================================
public class Results_Ready_ShareOptions : Common_Back<Results_Ready_ShareOptions>
{
	//----------------------------------------------------------------------------
	// GENERAL
	//----------------------------------------------------------------------------
	// UI Elements
	public Label2 LblTitle;
	public Label2 LblDesc;
	public Btn BtnTwitter;
	public Btn BtnFacebook;
	public Btn BtnOther;
	public Label2 LblFacebookStatus;
	public Label2 LblTwitterStatus;
	
	//--------------------------------------
	// Data
	//--------------------------------------
	// Helpers
	private bool awaitingFacebookLogin;
	/// <summary>
	/// Same role for Twitter: true while OnTwitterLoginResult is subscribed to
	/// OnTwitterLoginFinished.
	/// </summary>
	private bool awaitingTwitterLogin;
	
	//----------------------------------------------------------------------------
	// MONOBEHAVIOUR
	//----------------------------------------------------------------------------
	public override void Init(StateMachine sm)
	{
		 //--------------------------------------------------------------------
		// Base
		//--------------------------------------------------------------------
		base.Init(sm);
		
		
		//--------------------------------------------------------------------
		// UI Elements
		//--------------------------------------------------------------------
		// Title
		LblTitle = new Label2(
			delegate()
			{
				return Localize.GetText("RESULTS_SHARE_TITLE");
			});
			
		// Description
		LblDesc = new Label2(
			delegate()
			{
				return Localize.GetText("RESULTS_SHARE_DESC");
			});
			
		// Twitter Btn
		BtnTwitter = new Btn(
			new Label2(
				delegate()
				{
					return Localize.GetText("SHARE_TWITTER_BTN");
				}),
				new Btn.BtnPressEvent(OnBtnTwitter));
				
		// Facebook Btn
		BtnFacebook = new Btn(
			new Label2(
				delegate()
				{
					return Localize.GetText("SHARE_FACEBOOK_BTN");
				}),
				new Btn.BtnPressEvent(OnBtnFacebook));
		
		// Other Btn
		BtnOther = new Btn(
			new Label2(
				delegate()
				{
					return Localize.GetText("SHARE_OTHER_BTN");
				}),
				new Btn.BtnPressEvent(OnBtnOther));
				
		// Facebook status
		LblFacebookStatus = new Label2(
				delegate()
				{
					return SubSystem<SocialMgr>.Instance.FacebookStatusText;
				});
				
				
		// Twitter status
		LblTwitterStatus = new Label2(
				delegate()
				{
					return SubSystem<SocialMgr>.Instance.TwitterStatusText;
				});
	}
	
	//----------------------------------------------------------------------------
	// STATE BEHAVIOUR
	//----------------------------------------------------------------------------
	// On Entering State
	public override void EnterState(StateBase priorState)
	{
		//--------------------------------------------------------------------
		// SFX
		//--------------------------------------------------------------------	
		SubSystem <AudioMgr>.Instance.SFX.ToggleOn.Play();
		
		
		//--------------------------------------------------------------------
		// Load
		//--------------------------------------------------------------------
		SubSystem<SocialMgr>.Instance.LoadFacebookUserDataAsNeeded();
		
		// ExitState, OnBackPressed and the press handlers disable buttons, so every entry turns
		// them back on.
		EnableButtons(true);
		
		// Reset on each entry so ExitState only unsubscribes handlers attached during this visit.
		awaitingFacebookLogin = false;
		awaitingTwitterLogin = false;
		
		base.EnterState(priorState);
	}
	
	//----------------------------------------------------------------------------
	// HELPERS
	//----------------------------------------------------------------------------
	// Enable buttons
	public void EnableButtons(bool b)
	{
		// BtnBack comes from the Common_Back base and is switched along with the three share
		// buttons.
		BtnBack.Enabled = b;
		BtnTwitter.Enabled = b;
		BtnFacebook.Enabled = b;
		BtnOther.Enabled = b;
	}
	
	//----------------------------------------------------------------------------
	// STATE BEHAVIOUR
	//----------------------------------------------------------------------------
	// On Exiting State
	public override void ExitState(StateBase nextState)
	{
		// Buttons stay disabled from here until the next EnterState enables them.
		EnableButtons(false);
		
		//--------------------------------------------------------------------
		// SFX
		//--------------------------------------------------------------------	
		SubSystem <AudioMgr>.Instance.SFX.ToggleOn.Play();
		
		
		//--------------------------------------------------------------------
		// Cleanup
		//--------------------------------------------------------------------
		if (awaitingFacebookLogin)
		{
			awaitingFacebookLogin = false;
			SubSystem<SocialMgr>.Instance.OnFacebookLoginFinished -= OnFacebookLoginResult;
		}
		
		if (awaitingTwitterLogin)
		{
			awaitingTwitterLogin = false;
			SubSystem<SocialMgr>.Instance.OnTwitterLoginFinished -= OnTwitterLoginResult;
		}
		
		base.ExitState(nextState);
	}
	
	
	//----------------------------------------------------------------------------
	// INPUT EVENTS
	//----------------------------------------------------------------------------
	// Twitter
	void OnBtnTwitter(Btn _btnPressed)
	{
		// Disabled first so a second press cannot subscribe the handler twice. It is re-enabled
		// only in OnTwitterLoginResult; on the logged-in path it stays off until the next
		// EnterState.
		BtnTwitter.Enabled = false;
		
		SubSystem <AudioMgr>.Instance.SFX.Yes.Play();
		
		if (!SubSystem<SocialMgr>.Instance.IsTwitterLoggedIn)
		{
			// The flag and subscription are set before TwitterLogin is called, so a result raised
			// during that call is still caught.
			awaitingTwitterLogin = true;
			SubSystem<SocialMgr>.Instance.OnTwitterLoginFinished += OnTwitterLoginResult;
			SubSystem<SocialMgr>.Instance.TwitterLogin();
		}
		else
		{
			// An existing login shares with ShareMethod.Twitter, while a fresh login in
			// OnTwitterLoginResult uses TwitterNoPrompt.
			State<Results_Ready_ShareScreenshot>.Instance.Configure(SocialMgr.ShareMethod.Twitter);
			
			SubSystem <AudioMgr>.Instance.Announcer.Share.Play();
					
			StateMachine.GotoState(State<Results_Ready_ShareScreenshot>.Instance);
		}
	}
	
	void OnTwitterLoginResult(bool b)
	{
		// The handler removes itself, so each press gets at most one login callback.
		awaitingTwitterLogin = false;
		SubSystem<SocialMgr>.Instance.OnTwitterLoginFinished -= OnTwitterLoginResult;
		
		// On a failed login the state stays put and the button is re-enabled below for another
		// try.
		if (b)
		{
			State<Results_Ready_ShareScreenshot>.Instance.Configure(SocialMgr.ShareMethod.TwitterNoPrompt);
			
			SubSystem <AudioMgr>.Instance.Announcer.Share.Play();
					
			StateMachine.GotoState(State<Results_Ready_ShareScreenshot>.Instance);
		}
		
		// Runs on both outcomes, including after GotoState on success.
		BtnTwitter.Enabled = true;
	}
	
	// Facebook
	void OnBtnFacebook(Btn _btnPressed)
	{
		// Same guard as the Twitter button; re-enabled only by OnFacebookLoginResult.
		BtnFacebook.Enabled = false;
		
		SubSystem <AudioMgr>.Instance.SFX.Yes.Play();
		
		if (!SubSystem<SocialMgr>.Instance.IsFacebookLoggedIn)
		{
			awaitingFacebookLogin = true;
			SubSystem<SocialMgr>.Instance.OnFacebookLoginFinished += OnFacebookLoginResult;
			SubSystem<SocialMgr>.Instance.FacebookLogin();
		}
		else
		{
			// Facebook uses FacebookNoPrompt whether the user was already logged in or has just
			// logged in.
			State<Results_Ready_ShareScreenshot>.Instance.Configure(SocialMgr.ShareMethod.FacebookNoPrompt);
			
			SubSystem <AudioMgr>.Instance.Announcer.Share.Play();
					
			StateMachine.GotoState(State<Results_Ready_ShareScreenshot>.Instance);
		}
	}
	
	void OnFacebookLoginResult(bool b)
	{
		// Clears the flag and unsubscribes before acting, mirroring OnTwitterLoginResult.
		awaitingFacebookLogin = false;
		SubSystem<SocialMgr>.Instance.OnFacebookLoginFinished -= OnFacebookLoginResult;
		
		if (b)
		{
			State<Results_Ready_ShareScreenshot>.Instance.Configure(SocialMgr.ShareMethod.FacebookNoPrompt);
			
			SubSystem <AudioMgr>.Instance.Announcer.Share.Play();
					
			StateMachine.GotoState(State<Results_Ready_ShareScreenshot>.Instance);
		}
		
		BtnFacebook.Enabled = true;
	}
	
	// Other
	void OnBtnOther(Btn _btnPressed)
	{
		// Other needs no login, plays no announcer line and does not disable its button before
		// moving on.
		SubSystem <AudioMgr>.Instance.SFX.Yes.Play();
	
		State<Results_Ready_ShareScreenshot>.Instance.Configure(SocialMgr.ShareMethod.Other);
				
		StateMachine.GotoState(State<Results_Ready_ShareScreenshot>.Instance);
	}
	
	// Back
	protected override void OnBackPressed()
	{
		// Disables all buttons, including back, before returning to the base results state.
		EnableButtons(false);
		
		StateMachine.GotoState(State<Results_Ready_Base>.Instance);	
	}
}



//================================================================================
// Results_Ready_ShareScreenshot
//================================================================================
public class Results_Ready_ShareScreenshot : State<Results_Ready_ShareScreenshot>
{
	/// <summary>
	/// Read by ShareRoutine after its delay. Configure must therefore be called before this state
	/// is entered, as each share path in Results_Ready_ShareOptions does.
	/// </summary>
	private SocialMgr.ShareMethod shareMethod;
	/// <summary>
	/// Set by whichever post-complete handler runs first, so the auto-share announcer plays at most
	/// once per share.
	/// </summary>
	private bool postResultHandled;
	
	// Entering State
	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);
		
		// The share runs as a coroutine because it waits before posting.
		StartCoroutine(ShareRoutine());
	}
	
	public void Configure(SocialMgr.ShareMethod method)
	{
		shareMethod = method;
	}
	
	protected IEnumerator ShareRoutine()
	{
		// The grade text defaults to the enum name. Failed becomes "E" and each star grade becomes
		// "N-Star" (for example, TriStar gives "3-Star").
		ChartGrade chartGrade = State<Results_Ready>.Instance.ResultGrade;
		string localGrade = chartGrade.ToString();
		switch (chartGrade)
		{
		case ChartGrade.Failed:
			localGrade = "E";
			break;
		case ChartGrade.UniStar:
			localGrade = "1-Star";
			break;
		case ChartGrade.DuStar:
			localGrade = "2-Star";
			break;
		case ChartGrade.TriStar:
			localGrade = "3-Star";
			break;
		case ChartGrade.QuadStar:
			localGrade = "4-Star";
			break;
		case ChartGrade.QuintStar:
			localGrade = "5-Star";
			break;
		case ChartGrade.HexStar:
			localGrade = "6-Star";
			break;
		}

		string songName = State<Results_Ready>.Instance.ResultSongData.Title2;
		Song.Difficulty difficulty = State<Results_Ready>.Instance.ResultDifficulty;
		string title = "#ReRavePlus Results";		
		// For a new record with total 900000 and gain 1200, this gives "Title [Difficulty]: 3-Star
		// @ 900000 Pts - NEW RECORD! +1200Pts - rhythmgame.example". Without a record, the part
		// from " - NEW RECORD!" up to the site suffix is left out.
		string text = songName + " [" + difficulty.ToString() + "]: " + localGrade + " @ " + State<Results_Ready>.Instance.ResultTotalScore.ToString() + " Pts" + (State<Results_Ready>.Instance.IsNewRecord ? " - NEW RECORD! +" + State<Results_Ready>.Instance.ResultScoreGain.ToString() + "Pts" : "") + " - rhythmgame.example";
		
		// The share starts only 1.5 seconds after the state is entered.
		yield return new WaitForSeconds(1.5f);
		
		// The flag is reset and both handlers are subscribed before ShareScreenshot, whatever the
		// share method, so completions raised during the call are caught.
		postResultHandled = false;
		SubSystem<SocialMgr>.Instance.OnFacebookPostComplete += OnFacebookPosted;
		SubSystem<SocialMgr>.Instance.OnTwitterPostComplete += OnTwitterPosted;	
		SubSystem<SocialMgr>.Instance.ShareScreenshot(shareMethod, title, text);
		
		// The state moves on right after starting the share; the post handlers stay subscribed
		// until their events fire.
		StateMachine.GotoState(State<Results_Ready_Base>.Instance);
	}

	void OnFacebookPosted(bool b)
	{
		// Each post handler unsubscribes itself on its first call.
		SubSystem<SocialMgr>.Instance.OnFacebookPostComplete -= OnFacebookPosted;
		
		// AutoShare plays only for a successful first completion when the method is
		// AllAutoShareEnabled. Because the flag is set even on failure, a failed first post also
		// silences the second.
		if (!postResultHandled && b && shareMethod == SocialMgr.ShareMethod.AllAutoShareEnabled)
		{
			SubSystem <AudioMgr>.Instance.Announcer.AutoShare.Play();
		}
		
		postResultHandled = true;
	}
	
	void OnTwitterPosted(bool b)
	{
		SubSystem<SocialMgr>.Instance.OnTwitterPostComplete -= OnTwitterPosted;
		
		// Same rule as OnFacebookPosted, with the success and method checks nested.
		if (!postResultHandled && b)
		{
			if (shareMethod == SocialMgr.ShareMethod.AllAutoShareEnabled)
			{
				SubSystem <AudioMgr>.Instance.Announcer.AutoShare.Play();
			}
		}
		
		postResultHandled = true;
	}
}



//================================================================================
// Results_Ready_FriendRankings
//================================================================================
public class Results_Ready_SongFriendRankings : Common_ChartRankings<Results_Ready_SongFriendRankings>
{
	//----------------------------------------------------------------------------
	// GENERAL
	//----------------------------------------------------------------------------
	// UI Elements
	public Label2 LblWindowTitle;
	
	//----------------------------------------------------------------------------
	// MONOBEHAVIOUR
	//----------------------------------------------------------------------------
	public override void Init(StateMachine sm)
	{
		 //--------------------------------------------------------------------
		// Base
		//--------------------------------------------------------------------
		base.Init(sm);
		
		
		//--------------------------------------------------------------------
		// UI Elements
		//--------------------------------------------------------------------
		// Window title
		LblWindowTitle = new Label2(
			delegate()
			{
				// The title names the friends list that this state shows.
				return Localize.GetText("FRIEND_RANKINGS");
			});
	}
	
	//----------------------------------------------------------------------------
	// INPUT EVENTS
	//----------------------------------------------------------------------------
	// Back
	protected override void OnBackPressed()
	{
		StateMachine.GotoState(State<Results_Ready_Base>.Instance);	
	}
	
	
	//----------------------------------------------------------------------------
	// HELPERS
	//----------------------------------------------------------------------------
	protected override HighScoreLists TypeOfLeaderboards()
	{
		// Tells the Common_ChartRankings base to show the Friends list.
		return HighScoreLists.Friends;
	}
	
	protected override string GetSwapLeaderboardLabel()
	{
		// The swap button is labelled with the other list, the one it switches to.
		return Localize.GetText("GLOBAL_RANKINGS");
	}
	
	protected override void OnSwapLeaderboardsPressed(Btn _btnPressed)
	{
		// Disabled before the state switches to the global rankings state for the same results
		// screen.
		BtnSwapLeaderboards.Enabled = false;
		StateMachine.GotoState(State<Results_Ready_SongGlobalRankings>.Instance);	
	}
}


//================================================================================
// Results_Ready_GlobalRankings
//================================================================================
public class Results_Ready_SongGlobalRankings : Common_ChartRankings<Results_Ready_SongGlobalRankings>
{
	//----------------------------------------------------------------------------
	// GENERAL
	//----------------------------------------------------------------------------
	// UI Elements
	public Label2 LblWindowTitle;
	
	//----------------------------------------------------------------------------
	// MONOBEHAVIOUR
	//----------------------------------------------------------------------------
	public override void Init(StateMachine sm)
	{
		 //--------------------------------------------------------------------
		// Base
		//--------------------------------------------------------------------
		base.Init(sm);
		
		
		//--------------------------------------------------------------------
		// UI Elements
		//--------------------------------------------------------------------
		// Window title
		LblWindowTitle = new Label2(
			delegate()
			{
				return Localize.GetText("GLOBAL_RANKINGS");
			});
	}
	
	//----------------------------------------------------------------------------
	// INPUT EVENTS
	//----------------------------------------------------------------------------
	// Back
	protected override void OnBackPressed()
	{
		StateMachine.GotoState(State<Results_Ready_Base>.Instance);	
	}
	
	
	//----------------------------------------------------------------------------
	// HELPERS
	//----------------------------------------------------------------------------
	protected override HighScoreLists TypeOfLeaderboards()
	{
		// Tells the base to show the Global list; otherwise this state mirrors the friends state.
		return HighScoreLists.Global;
	}
	
	protected override string GetSwapLeaderboardLabel()
	{
		// Labelled with the friends list, which is where the swap button leads.
		return Localize.GetText("FRIEND_RANKINGS");
	}
	
	protected override void OnSwapLeaderboardsPressed(Btn _btnPressed)
	{
		BtnSwapLeaderboards.Enabled = false;
		// Disabled before switching back to the friends rankings state.
		StateMachine.GotoState(State<Results_Ready_SongFriendRankings>.Instance);	
	}
}



//================================================================================
// ScoreCard
//================================================================================
public class ScoreCard : State<ScoreCard>
{
	//----------------------------------------------------------------------------
	// STATE BEHAVIOUR
	//----------------------------------------------------------------------------
	public void ChooseBack()
	{
		// Unlike the other states, this one leaves by passing the target state's name as a string.
		StateMachine.GotoState("ScoreOverview");
	}
}
