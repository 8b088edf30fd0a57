using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Waits for the score sync (or the 5-second timeout) and any full-screen ad close, then routes to
/// level-up, rank-up or ready.
/// </summary>
public class Results_Pending : State<Results_Pending>
{
	// ***********************************************************************************
	// Fields
	// ***********************************************************************************
	float mTimeDelayStart;

	float mAwardExp;
	uint mAwardLevel;

	bool mUpdateComplete;
	bool mAwaitingFullscreenResponse;

	// Properties
	public Btn BtnOpenSubscription;
	public Btn BtnSkipSubscription;

	// Fields
	uint mBeforeLevel;
	float mBeforeXp;
	int mBeforeRank;

	Chart mBestScoreChart = Chart.kBlank;

	// ***********************************************************************************
	// Public Functions
	// ***********************************************************************************
	public Results_Pending()
	{
		// Init your private data here
	}	
	
	public void Configure( Chart bestScoreChart )
	{
		mBestScoreChart = bestScoreChart;
	}

	public override void EnterState( StateBase priorState )
	{
		// Taken before the best-score return, so routing has an XP baseline in both modes.
		mBeforeXp = SubSystem<UserAccountMgr>.Instance.Experience;

		// Call Super.
		base.EnterState(priorState);

		mUpdateComplete = false;

		if (mBestScoreChart.IsValid)
		{
			// Best-score mode skips sync and ads and registers no handlers, which matches
			// ExitState's IsValid check.
			RouteToNextResultState();
			return;
		}

		mBeforeLevel = SubSystem<UserAccountMgr>.Instance.Level;
		mBeforeRank = SubSystem<UserAccountMgr>.Instance.GlobalRank;

		// Register for the OnFullScreenAdClosed Event
		SubSystem<AdsMgr>.Instance.OnFullScreenAdClosed += HandleFullScreenAdClosed;
		// Routing waits until HandleFullScreenAdClosed clears this.
		mAwaitingFullscreenResponse = true;
		// The listener is added before ads trigger, in case a close fires during TriggerAds. It is
		// removed if no full-screen ad was chosen.
		List<AdType> adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results_Pending.EnterState", true );

		// If any ads are fullscreen
		if( SubSystem<AdsMgr>.Instance.IsFullScreenAdType( adsToShow ) )
		{
			// The wait flag was already set before TriggerAds; the handler may have cleared it.
		}
		// If no fullscreen ad unregisters listener
		else
		{
			mAwaitingFullscreenResponse = false;
			SubSystem<AdsMgr>.Instance.OnFullScreenAdClosed -= HandleFullScreenAdClosed;
		}

		// Do any post results state adjustments
		SubSystem<GameplayMgr>.Instance.ComputeFinalResults();

		// Save Local Results before sending those to the server
		SubSystem<GameplayMgr>.Instance.SaveLocalResults();
		// Save Song History data if network connection fails
		SubSystem<GameplayMgr>.Instance.AddCurrentScoreToHistory();

		// Register any request events we need to handle
		SubSystem<UserAccountMgr>.Instance.SyncScoreRequest.OnRequestSucceeded += HandleSyncScoreSucceeded;
		SubSystem<UserAccountMgr>.Instance.SyncScoreRequest.OnRequestFailed += HandleSyncScoreFailed;
		
		// Gather numbers to enable account/score update animations
		mTimeDelayStart = 5;

		uint earnedCoins = 1;
		// XP is 90 per coin: 1 coin gives 90.
		float earnedExp = (earnedCoins * 90);
		mAwardExp = .0f;
		mAwardLevel = 0;
		// Update Score/Account locally
		SubSystem<GameplayMgr>.Instance.CurrentSong.AddLocalPlays(earnedCoins);
		// Handlers are registered before Execute. The request writes the award values back through
		// these getter and setter pairs.
		SubSystem<UserAccountMgr>.Instance.SyncScoreRequest.Execute( SubSystem<GameplayMgr>.Instance.CurrentChart, earnedCoins, earnedExp, new Ref<float>(GetAwardExp,SetAwardExp), new Ref<uint>(GetAwardLevel,SetAwardLevel));
	}

	
	public override void ExitState( StateBase nextState )
	{
		if (!mBestScoreChart.IsValid)
		{
			// Remove any request events we need to handle
			SubSystem<UserAccountMgr>.Instance.SyncScoreRequest.OnRequestSucceeded -= HandleSyncScoreSucceeded;
			SubSystem<UserAccountMgr>.Instance.SyncScoreRequest.OnRequestFailed -= HandleSyncScoreFailed;
		}

		mBestScoreChart = Chart.kBlank;

		// Call Super.
		base.ExitState(nextState);
	}

	// ***********************************************************************************
	// FullScreen AdClosed
	// ***********************************************************************************
	protected void HandleFullScreenAdClosed( AdType adType, UnityEngine.Advertisements.ShowResult showResult )
	{
		// Unregister from Full Screen Ad Closed
		SubSystem<AdsMgr>.Instance.OnFullScreenAdClosed -= HandleFullScreenAdClosed;

		// Got this response so do not wait now
		mAwaitingFullscreenResponse = false;
	}

	// ***********************************************************************************
	// SyncScore Request Result
	// ***********************************************************************************
	protected void HandleSyncScoreSucceeded(bool wasSimulatedResponce)
	{
		// Update MY "USER" data for use in animations
		SubSystem<UserAccountMgr>.Instance.SetXp(mAwardExp);
		// RouteToNextResultState compares this level with mBeforeLevel to choose the level-up
		// screen.
		SubSystem<UserAccountMgr>.Instance.SetLevel(mAwardLevel);
		
		mUpdateComplete = true;
	}
	
	protected void HandleSyncScoreFailed(  int reasonCode, string reasonKey, bool wasSimulatedResponce )
	{	
		// A failure still completes, so results go on without the server's award values.
		mUpdateComplete = true;
	}

	// **********************************************************************************
	// GameSCore Overloads
	// ***********************************************************************************
	protected override void Update()
	{
		base.Update();
		
		/// If we are waiting count down until we stop waiting for the server
		if( mTimeDelayStart > 0 && !mBestScoreChart.IsValid )
		{
			// The timeout counts down per frame. After about 5 seconds routing goes ahead even
			// with no sync reply.
			mTimeDelayStart -= Time.deltaTime;
			
			// If we run out of time stop waiting
			if (mTimeDelayStart <= 0.0f)
			{
				mUpdateComplete = true;
			}
		}

		// Both the sync and any full-screen ad must be finished before moving on.
		if( mUpdateComplete && !mAwaitingFullscreenResponse )
		{
			RouteToNextResultState();
		}
	}

	protected virtual void RouteToNextResultState()
	{
		// Set first so every exit path carries the chart to Results_Ready.
		State<Results_Ready>.Instance.Configure( mBestScoreChart );

		// Check for a level up if not showing "best score" song history
		if( !mBestScoreChart.IsValid && SubSystem<UserAccountMgr>.Instance.Level > mBeforeLevel )
		{
			StateMachine.GotoState( State<Results_LevelUp>.Instance );
			return;
		}

		// Experience was earned
		bool gainedXp = SubSystem<UserAccountMgr>.Instance.Experience > mBeforeXp;

		// gainedXp is true whenever experience rose, e.g. from 450 to 540, not only on a rank
		// change.
		if( gainedXp )
		{
			SubSystem<AudioMgr>.Instance.SFX.XpUp.Play();
		}

		// Goto next state.
		int rankTier = SubSystem<UserAccountMgr>.Instance.GlobalRankTier;
		int lastDisplayedRankTier = SubSystem<UserAccountMgr>.Instance.GlobalRankTierLastDisplayed;

		// Show ranking up when rank is valid and changed from the last displayed rank
		if( !mBestScoreChart.IsValid && !SubSystem<UserAccountMgr>.Instance.IsGuest && rankTier != -1 && ( rankTier != lastDisplayedRankTier ) )
		{
			StateMachine.GotoState( State<Results_RankUp>.Instance );
			return;
		}

		// User did not rank up but still earned XP
		if( gainedXp )
		{
			// The announcer plays only when no rank-up screen follows.
			SubSystem<AudioMgr>.Instance.Announcer.XpUp.Play();
		}

		StateMachine.GotoState( State<Results_Ready>.Instance );
	}

	float GetAwardExp()
	{
		return mAwardExp;
	}
	void SetAwardExp(float value)
	{
		mAwardExp = value;
	}

	uint GetAwardLevel()
	{
		return mAwardLevel;
	}
	void SetAwardLevel(uint value)
	{
		mAwardLevel = value;
	}}
