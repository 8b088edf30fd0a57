/*
 * Opens the marketplace on entry and, once it closes, decides where the play-song flow goes next.
 * Configure sets a coin target before entry. EnterState keeps the prior state, logs an analytics
 * event and subscribes to the close event before asking the marketplace to open. On close, the
 * flow moves to PlaySong_BuyingSong if a target is set and the user's coins now meet it; otherwise
 * it goes back to the prior state. ExitState clears the target and unsubscribes.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml.Schema;

public class PlaySong_ShowMarketplace : State<PlaySong_ShowMarketplace>
{
	// ***********************************************************************************
	// Fields
	// ***********************************************************************************
	StateBase mMarketplacePrevState;
	/// <summary>
	/// Coins needed to go on to buying; zero means a close simply returns to the prior state.
	/// </summary>
	uint mRequiredCoins;

	// ***********************************************************************************
	// Public Functions
	// ***********************************************************************************
	public PlaySong_ShowMarketplace()
	{
		// Init your private data here
	}
	
	public void Configure( uint requiredCoins )
	{
		mRequiredCoins = requiredCoins;
	}

	// ***********************************************************************************
	// State<PlaySong_ShowMarketplace> overloads
	// ***********************************************************************************
	public override void EnterState( StateBase priorState )
	{
		mMarketplacePrevState = priorState;

		LogShowMarketplaceEvent();

		// Request open Marketplace
		Marketplace.Instance.OnMarketplaceClosed += HandleMarketplaceClosed;

		bool result = Marketplace.Instance.RequestOpenMarketplace( Game.StringHolder.Text );

		base.EnterState( priorState );
	}

	protected void LogShowMarketplaceEvent()
	{
		// Set & Send GA Event
		var hit = new EventHitBuilder()
				.SetEventCategory( "PlaySong" )
				.SetEventAction( "ShowMarketplace" )
				.SetCustomDimension( 1, SubSystem<UserAccountMgr>.Instance.UserId.ToString() );
		SubSystem<AnalyticsMgr>.Instance.LogEvent( hit );
	}


	public override void ExitState( StateBase nextState )
	{
		// Clearing the target makes a later entry without Configure just return to the prior
		// state.
		mRequiredCoins = 0;
		Marketplace.Instance.OnMarketplaceClosed -= HandleMarketplaceClosed;

		base.ExitState( nextState );
	}

	// ***********************************************************************************
	// PlaySong_ShowMarketplace Specific Functions
	// ***********************************************************************************
	void HandleMarketplaceClosed()
	{
		// With a target of 50, holding 60 coins goes to buying and holding 40 returns; with no
		// saved prior state the machine stays here.
		if( mRequiredCoins > 0 )
		{
			if( mRequiredCoins <= SubSystem<UserAccountMgr>.Instance.Coins )
			{
				StateMachine.GotoState( State<PlaySong_BuyingSong>.Instance );
			}
			else if( mMarketplacePrevState.NotNull() )
			{
				StateMachine.GotoState( mMarketplacePrevState );
			}
		}
		else if( mMarketplacePrevState.NotNull() )
		{
			StateMachine.GotoState( mMarketplacePrevState );
		}
	}
}
