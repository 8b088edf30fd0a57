/*
 * Opens the marketplace and, once it closes, checks the user's subscription. A valid subscription
 * sends the flow back to PlaySong_Validate, and anything else sends it to
 * PlaySong_RequireSubscription. If the open request returns false, the flow goes straight to
 * PlaySong_RequireSubscription. The close handler is subscribed on entry and removed on exit.
 */
using UnityEngine;

public class PlaySong_WaitForSubscription : State<PlaySong_WaitForSubscription>
{
	// ***********************************************************************************
	// PlaySong_WaitForSubscription Public Functions
	// ***********************************************************************************
	public PlaySong_WaitForSubscription()
	{
		// Init your private data here
	}

	public override void EnterState( StateBase priorState )
	{
		base.EnterState( priorState );

		// Request open Marketplace
		Marketplace.Instance.OnMarketplaceClosed += HandleMarketplaceClosed;

		// The handler is attached before this request, so a close raised after the marketplace
		// opens reaches it.
		if( !Marketplace.Instance.RequestOpenMarketplace( Localize.GetText( "MARKETPLACE_REMOVE_ADS" ) ) )
		{
			StateMachine.GotoState( State<PlaySong_RequireSubscription>.Instance );
		}
	}

	public override void ExitState( StateBase nextState )
	{
		// Without this, a later marketplace close would still move the flow from here.
		Marketplace.Instance.OnMarketplaceClosed -= HandleMarketplaceClosed;

		base.ExitState( nextState );
	}

	// ***********************************************************************************
	// Private Functions
	// ***********************************************************************************
	void HandleMarketplaceClosed()
	{
		// Check for a valid subscription
		if( SubSystem<UserAccountMgr>.Instance.IsSubscriptionValid )
		{
			StateMachine.GotoState( State<PlaySong_Validate>.Instance );
		}
		else
		{
			StateMachine.GotoState( State<PlaySong_RequireSubscription>.Instance );
		}
	}
}
