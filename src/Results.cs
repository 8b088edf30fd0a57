using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Parent results state. It runs SubSM from Results_Pending; once SubSM reaches replayState or
/// continueState, it shows exit ads and leaves.
/// </summary>
public class Results : State<Results>
{
	// ***********************************************************************************
	// Properties
	// ***********************************************************************************
	public StateMachine SubSM;
	/// <summary>
	/// Update compares these with SubSM's current state, so they must be the same instances the
	/// sub-machine enters.
	/// </summary>
	public StateBase readyState; 
	public StateBase replayState; 
	public StateBase continueState;

	// ***********************************************************************************
	// Fields
	// ***********************************************************************************
	StateBase mOriginalState;
	Chart mBestScoreChart = Chart.kBlank;
	bool mDisplayAds;

	// ***********************************************************************************
	// Public Functions
	// ***********************************************************************************
	public Results()
	{
		// Init your private data here
	}

	/// <summary>
	/// A valid chart means best-score mode: the results music plays and sync and level-up are
	/// skipped. ExitState blanks the chart, so configure it before each entry.
	/// </summary>
	public void Configure( Chart bestScoreChart )
	{
		mBestScoreChart = bestScoreChart;
	}

	public override void EnterState( StateBase priorState )
	{
		// Reset so the exit routine starts at most once per visit.
		mDisplayAds = false;

		List<AdType> adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results.EnterState", true );

		// Call Super.
		base.EnterState(priorState);

		// Add events
		SubSystem<UserAccountMgr>.Instance.OnLogin += HandleUserLoggedInOut;
		SubSystem<UserAccountMgr>.Instance.OnLogout += HandleUserLoggedInOut;

		// Used by CameFromSongInfo to return to song details or the score overview.
		mOriginalState = priorState;

		if (mBestScoreChart.IsValid)
		{
			SubSystem<AudioMgr>.Instance.MusicLoops.Results.Play( );
		}

		// Goto Pending
		State<Results_Pending>.Instance.Configure( mBestScoreChart );
		// Pending must be configured before the sub-machine enters it.
		SubSM.GotoState( State<Results_Pending>.Instance );
	}

	public override void ExitState( StateBase nextState )
	{
		SubSystem<AdsMgr>.Instance.DestoryAllBanners();
		SubSystem<GameplayMgr>.Instance.TestPlay = false;

		// Remove Events
		SubSystem<UserAccountMgr>.Instance.OnLogin -= HandleUserLoggedInOut;
		SubSystem<UserAccountMgr>.Instance.OnLogout -= HandleUserLoggedInOut;

		if (mBestScoreChart.IsValid)
		{
			SubSystem<AudioMgr>.Instance.MusicLoops.Stop();
		}
		// Cleared only after the IsValid check that decides whether the music stops.
		mBestScoreChart = Chart.kBlank;
		// Call Super.
		base.ExitState(nextState);

		// Reset the SM
		SubSM.GotoState( State<Results_Inactive>.Instance );
	}

	// ***********************************************************************************
	// Handler Functions
	// ***********************************************************************************
	void HandleUserLoggedInOut()
	{
		// Play back sound for any successful user auth action 
		SubSystem<AudioMgr>.Instance.SFX.Back.Play();

		// Logging in or out during results leaves at once for AutoUpdate.
		StateMachine.GotoState( State<AutoUpdate>.Instance );
	}

	// ***********************************************************************************
	// Internal Functions
	// ***********************************************************************************
	/// <summary>The entry is done once the sub-machine has reached readyState (the score synced, level-up and rank-up shown).</summary>
	public override bool TransitionComplete
	{
		get { return IsActive && SubSM.GetCurrentState() == readyState; }
	}

	protected bool CameFromSongInfo
	{
		get
		{
			return mOriginalState.NotNull() && (mOriginalState == State<SongDetails>.Instance || mOriginalState == State<ScoreOverview>.Instance);
		}
	}

	protected override void Update()
	{
		base.Update();

		// Update runs every frame while SubSM stays in replayState or continueState. This latch
		// keeps a second coroutine from starting.
		if( !mDisplayAds )
		{
			// Show Results State Ad
			if( SubSM.GetCurrentState() == replayState )
			{
				StartCoroutine( ReplayExitRoutine() );
				mDisplayAds = true;
			}
			else if( SubSM.GetCurrentState() == continueState )
			{
				StartCoroutine( ContinueExitRoutine() );
				mDisplayAds = true;

			}
		}
	}

	IEnumerator ReplayExitRoutine()
	{
		// Wait for a pending ad
		if( SubSystem<AdsMgr>.Instance.AdsAllowed )
		{
			// A one-second wait, only when ads are allowed, before exit ads trigger.
			yield return new WaitForSeconds( 1f );
		}

		// Show Block between results and exiting this state
		List<AdType> adsToShow;

		// Ad placement order is best-score mode first, then guest, then the general exit.
		if( mBestScoreChart.IsValid )
		{
			// If Setting show high score history ad
			adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results.ExitState.BestScoreMode", true );
		}
		else if(SubSystem<UserAccountMgr>.Instance.IsGuest)
		{
			// If Setting show Guest ad
			adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results.ExitState.Guest", true );
		}
		else
		{
			// Trigger in Play_ReplaySong / Results
			adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results.ExitState", true );
		}

		// Wait for the ads to show
		if( adsToShow.Count > 0 )
		{
			yield return new WaitForSeconds( 0.25f ); 
		}
		else
		{
			// The rating prompt appears only on the replay path and only when no ad was triggered.
			SubSystem<UserAccountMgr>.Instance.RateAppCheckAndPrompt();
		}

		// Effectively just exit this state
		if( SubSystem<GameplayMgr>.Instance.TestPlay )
		{
			// Test play always returns to Settings, ahead of the original state.
			StateMachine.GotoState( State<Settings>.Instance );
		}
		else if( CameFromSongInfo )
		{
			StateMachine.GotoState( mOriginalState );
		}
		else
		{
			// Replay falls back to SongDetails, while continue falls back to SongSelect.
			StateMachine.GotoState( State<SongDetails>.Instance );
		}
	}
	IEnumerator ContinueExitRoutine()
	{
		// Wait for a pending ad
		if( SubSystem<AdsMgr>.Instance.AdsAllowed )
		{
			yield return new WaitForSeconds( 1f );
		}

		// Show Block between results and exiting this state
		List<AdType> adsToShow;

		if( mBestScoreChart.IsValid )
		{
			// If Setting show high score history ad
			adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results.ExitState.BestScoreMode", true );
		}
		else if(SubSystem<UserAccountMgr>.Instance.IsGuest)
		{
			// If Setting show Guest ad
			adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results.ExitState.Guest", true );
		}
		else
		{
			// Trigger in Play_ReplaySong / Results
			adsToShow = SubSystem<AdsMgr>.Instance.TriggerAds( "Results.ExitState", true );
		}
		
		// Wait for the ads to show
		if( adsToShow.Count > 0 )
		{
			yield return new WaitForSeconds( 0.25f ); 
		}

		// Effectively just exit this state
		if( SubSystem<GameplayMgr>.Instance.TestPlay )
		{
			StateMachine.GotoState( State<Settings>.Instance );
		}
		else if( CameFromSongInfo )
		{
			StateMachine.GotoState( mOriginalState );
		}
		else
		{
			StateMachine.GotoState( State<SongSelect>.Instance );
		}
	}
}
