using UnityEngine;


/// <summary>
/// Asks the library to validate the current song and chart. The reply routes to loading, cache,
/// premium, subscription, login or an error screen.
/// </summary>
public class PlaySong_Validate : State<PlaySong_Validate>
{
	// ***********************************************************************************
	// Fields
	// ***********************************************************************************
	bool m_CacheErrors = false;

	// Used whether Valdiate is success or failed
	protected Song currentSong = Song.kBlank;


	// ***********************************************************************************
	// Public Functions
	// ***********************************************************************************
	public PlaySong_Validate()
	{
	}

	// ***********************************************************************************
	// EnterState / ExitState
	// ***********************************************************************************
	public override void EnterState(StateBase priorState)
	{
		// Call Super.
		base.EnterState(priorState);

		// True when validation runs again after the cache state, so a second ChargingDisabled
		// reply ends in an error instead of caching again.
		m_CacheErrors = priorState == State<PlaySong_Cache>.Instance;

		// Validate Song & ValidateChart
		currentSong = SubSystem<GameplayMgr>.Instance.CurrentSong;
		Chart currentChart = SubSystem<GameplayMgr>.Instance.CurrentChart;
		
		/// Make sure the song and the chart are valid. (they SHOULD always be valid)
		if( currentSong.IsValid && currentChart.IsValid )
		{
			// Register any request events we need to handle
			SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestSucceeded += HandleValidateSongSucceeded;
			SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestFailed += HandleValidateSongFailed;
			
			// Make the request
			SubSystem<LibraryMgr>.Instance.ValidateSongRequest.Execute( currentChart );
		}
		else
		{
			// An invalid song or chart never sends the request or adds handlers. Removing a
			// handler that was never added has no effect, so ExitState's removal is harmless here.
			StateMachine.GotoState( State<PlaySong_ValidateFailed>.Instance ); 
		}
	}
	
	public override void ExitState(StateBase nextState)
	{
		if( currentSong.IsValid )
		{
			// Remove any request events we need to handle
			SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestSucceeded -= HandleValidateSongSucceeded;
			SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestFailed -= HandleValidateSongFailed;
		}
		
		currentSong = Song.kBlank;
		
		// Call Super.
		base.ExitState(nextState);
	}
	
	// ***********************************************************************************
	// Handler Functions
	// ***********************************************************************************
	public void HandleValidateSongSucceeded( bool wasSimulatedResponce )
	{
		// Remove any request events we need to handle
		SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestSucceeded -= HandleValidateSongSucceeded;
		// Handlers remove themselves before changing state, so a later reply to the shared request
		// does not act on this state. ExitState removing them again has no effect.
		SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestFailed -= HandleValidateSongFailed;

		// Move to the next state
		StateMachine.GotoState( State<PlaySong_Loading>.Instance ); 
	}

	public void HandleValidateSongFailed( int reasonCode, string reasonKey, bool wasSimulatedResponce )
	{
		// Remove any request events we need to handle
		SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestSucceeded -= HandleValidateSongSucceeded;
		SubSystem<LibraryMgr>.Instance.ValidateSongRequest.OnRequestFailed -= HandleValidateSongFailed;

		// Missing or outdated content is checked against local access before any error is shown.
		if( reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.SongUnavailable ||
			reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.ChartUnavailable ||
			reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.ChartOutdated )
		{
			// If song is accessible....
			if( currentSong.IsAccessible )
			{
				if( !currentSong.IsSourceReady )
				{
					// Result: "Update Required"
					State<PlaySong_ValidateFailed>.Instance.Configure( "OFFLINE_CONTENT_ERROR_TITLE", "OFFLINE_CONTENT_UPDATE_OR_DOWNLOAD_REQUIRED_MSG" );
					StateMachine.GotoState( State<PlaySong_ValidateFailed>.Instance );
				}
				// Everything is OK
				else
				{
					// Result: "Goto ValidateSuccess"
					StateMachine.GotoState( State<PlaySong_Loading>.Instance );
				}
			}
			// Not accessible, show song unavailable
			else
			{
				// Result: "Go back to the carousel"
				ValidateSongWebRequest.ValidateSongFailedReason type;
				if( currentSong.IsExclusive )
				{
					// Exclusive songs get the bundle message and all others the offline message.
					// The key comes from this reason code, not from the reasonKey the server sent.
					type = ValidateSongWebRequest.ValidateSongFailedReason.BundleSongUnavailable;
				}
				else
				{
					type = ValidateSongWebRequest.ValidateSongFailedReason.OfflineSongUnavailable;
				}

				State<PlaySong_ValidateFailed>.Instance.Configure( "OFFLINE_CONTENT_ERROR_TITLE", SubSystem<LibraryMgr>.Instance.ValidateSongRequest.ErrorCodeToKey( (int)type ) );
				StateMachine.GotoState( State<PlaySong_ValidateFailed>.Instance );
			}
		}
		// Requires premium
		else if( reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.InsufficientCoins )
		{
			// InsufficientCoins leads to the premium prompt, not the marketplace.
			StateMachine.GotoState( State<PlaySong_RequirePremium>.Instance );
		}
		// Requires a subscription to gain access
		else if( reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.MustSubscribe|| reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.NoLongerSubscribed )
		{
			// Both a missing and a lapsed subscription go to the subscription prompt.
			StateMachine.GotoState( State<PlaySong_RequireSubscription>.Instance );
		}
		// Must Login
		else if( reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.NotLoggedIn || reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.ErrorMustLogin )
		{
			StateMachine.GotoState( State<PlaySong_RequireLogin>.Instance );
		}
		// The song's content is missing or must be downloaded again
		else if( reasonCode == (int)ValidateSongWebRequest.ValidateSongFailedReason.ChargingDisabled )
		{
			// Validate failed cached
			if( m_CacheErrors )
			{
				// Result: "Validate Failed"
				State<PlaySong_ValidateFailed>.Instance.Configure( reasonKey ); 
				// The first ChargingDisabled reply goes to the cache state, which validates again.
				// The same reply after caching shows the error, so the two states cannot loop.
				StateMachine.GotoState( State<PlaySong_ValidateFailed>.Instance );
			}
			// Everything is OK
			else
			{
				// Result: "Goto Cache"
				StateMachine.GotoState( State<PlaySong_Cache>.Instance ); 
			}
		}
		// Presents Generic Error that is also Critical
		else
		{
			// Any other code, including unknown ones, shows the server's reasonKey.
			State<PlaySong_ValidateFailed>.Instance.Configure( reasonKey ); 
			StateMachine.GotoState( State<PlaySong_ValidateFailed>.Instance );
		}
	}
}
