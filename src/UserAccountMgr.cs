using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;

/// <summary>
/// This is a sub-system that maintains the users login, profile, friends and stats.
/// </summary>
public partial class UserAccountMgr : SubSystem<UserAccountMgr>
{
	/// <summary>
	/// This is the default texture to use for avatars that have not been loaded.
	/// </summary>
	public Texture2D DefaultAvatar;

	/// <summary>
	/// The sprite names of the rank tiers, indexed by tier.
	/// </summary>
	public string[] GlobalRankTiers;

	/// <summary>
	/// Sprite name used when there is no valid rank tier.
	/// </summary>
	public string DefaultUnranked;

	/// <summary>
	/// This is a reference to the last avatar texture that was loaded.
	/// </summary>
	public Texture2D _loadedAvatar;
	
	/// <summary>
	/// Callback signature for being notified when the user logs in or out.
	/// </summary>
	public delegate void LoginChangedEvent();
	
	/// <summary>
	/// Event triggered at the end of any login request that succeeds.
	/// </summary>
	public LoginChangedEvent OnLogin;
	
	/// <summary>
	/// Event triggered at the end of the logout request that succeeds.
	/// </summary>
	public LoginChangedEvent OnLogout;
	
	/// <summary>
	/// Notify anyone listed of having new friend requests pending.
	/// </summary>
	public NewPendingFriendRequestEvent OnNewPendingFriendRequest;
	
	/// <summary>
	/// Delegate for calling back anyone that acquired a new count of
	/// friend requests in the user's pending request list.
	/// </summary>
	/// <param name='count'>
	/// Count of friends requests pending.
	/// </param>
	public delegate void NewPendingFriendRequestEvent( uint count );

	/// <summary>
	/// Delegate for receiving the result of a score overview calculation.
	/// </summary>
	public delegate void CalcScoreFinishedEvent( ScoreOverviewData resultingData );
	
	/// <summary>
	/// Handles all communications with the server related to logging into the account.
	/// </summary>
	public LoginWebRequest LoginRequest = new LoginWebRequest();
	
	/// <summary>
	/// Handles logging out of the account.
	/// </summary>
	public LogoutWebRequest LogoutRequest = new LogoutWebRequest();
	
	/// <summary>
	/// Handles associating the client device with the account.
	/// </summary>
	public DeviceAssociationWebRequest DeviceAssociationRequest = new DeviceAssociationWebRequest();
	
	/// <summary>
	/// Handles all communications with the server related to registering a new account.
	/// </summary>
	public RegisterWebRequest RegisterRequest = new RegisterWebRequest();
	
	/// <summary>
	/// Handles all communications with the server related to recovering a password.
	/// </summary>
	public RecoverPasswordWebRequest RecoverPasswordRequest = new RecoverPasswordWebRequest();
		
	/// <summary>
	/// Handles all communications with the server related to pulling down profile information.
	/// </summary>
	public SyncProfileWebRequest SyncProfileRequest = new SyncProfileWebRequest();
	
	/// <summary>
	/// Handles all communications with the server related to validating a session.
	/// </summary>
	public ValidateSessionWebRequest ValidateSessionRequest = new ValidateSessionWebRequest();
	
	/// <summary>
	/// Handles all communications with the server related to syncing score information.
	/// </summary>
	public SyncScoreWebRequest SyncScoreRequest = new SyncScoreWebRequest();
	
	/// <summary>
	/// Handles all communications with the server related to adding or confirming friends.
	/// </summary>
	public AddFriendWebRequest AddFriendRequest = new AddFriendWebRequest();

	/// <summary>
	/// Handles all communications with the server related to adding or confirming friends
	/// based on a facebook friend.
	/// </summary>
	public AddFacebookFriendWebRequest AddFacebookFriendRequest = new AddFacebookFriendWebRequest();

	/// <summary>
	/// Handles all communications with the server related to creating a new team.
	/// </summary>
	public CreateTeamWebRequest CreateTeamRequest = new CreateTeamWebRequest();

	/// <summary>
	/// Handles all communications with the server related to requesting an avatar img.
	/// </summary>
	public AvatarImgWebRequest AvatarImgRequest = new AvatarImgWebRequest();
	
	/// <summary>
	/// Handles all communications with the server related to querying the current terms of service.
	/// </summary>
	public CheckTermsOfServiceWebRequest CheckTermsOfServiceRequest = new CheckTermsOfServiceWebRequest();

	/// <summary>
	/// Handles all communications with the server related to accepting the terms of service.
	/// </summary>
	public AcceptTermsOfServiceWebRequest AcceptTermsOfServiceRequest = new AcceptTermsOfServiceWebRequest();

	/// <summary>
	/// Handles all communications with the server to alert the backend that an ad has been watched.
	/// </summary>
	public VerifyAdWatchedWebRequest VerifyAdWatchedRequest = new VerifyAdWatchedWebRequest();

	/// <summary>
	/// Handles all communications with the server related to syncing info.
	/// </summary>
	public SyncInfoWebRequest SyncInfoRequest = new SyncInfoWebRequest();

	/// <summary>
	/// Handles all communications with the server related to querying the current EULA.
	/// </summary>
	public CheckEndUserLicenceAgreementWebRequest CheckEndUserLicenceAgreementRequest = new CheckEndUserLicenceAgreementWebRequest();

	/// <summary>
	/// Handles all communications with the server related to accepting the EULA.
	/// </summary>
	public AcceptEndUserLicenceAgreementWebRequest AcceptEndUserLicenceAgreementRequest = new AcceptEndUserLicenceAgreementWebRequest();

	/// <summary>
	/// Handles checking new account credentials before registration.
	/// </summary>
	public CheckNewAccountCredentialsWebRequest CheckNewAccountCredentialsRequest = new CheckNewAccountCredentialsWebRequest();

	/// <summary>
	/// Handles linking the account with facebook.
	/// </summary>
	public LinkFacebookWebRequest LinkFacebookRequest = new LinkFacebookWebRequest();

	/// <summary>
	/// Handles posting the rich presence status to the server.
	/// </summary>
	public RichPresenceWebRequest RichPresenceRequest = new RichPresenceWebRequest();
	
	/// <summary>
	/// A tracking object that tracks various stats for all users of this application,
	/// which includes both guests and logged in users.
	/// </summary>
	public class TrackedStats
	{		
		/// <summary>
		/// UTC time at which the last session ended.
		/// </summary>
		public DateTime LastSessionEnd
		{
			// A missing value reads as the current UTC time. The text is written with ToString and
			// read with Convert.ToDateTime, both in the current culture, and it comes back with
			// Kind Unspecified.
			get 
			{
				string timeFormat = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.User, "last_session_end", DateTime.UtcNow.ToString(), true );
				return System.Convert.ToDateTime( timeFormat );
			}
			set 
			{
				// ToUniversalTime treats a value of Kind Unspecified as local time before
				// converting.
				SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "last_session_end", value.ToUniversalTime().ToString() );
			}
		}
		
		/// <summary>
		/// UTC time at which the current session started.
		/// </summary>
		public DateTime CurrentSessionStart
		{
			get 
			{
				// Same storage rules as LastSessionEnd.
				string timeFormat = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.User, "current_session_start", DateTime.UtcNow.ToString(), true );
				return System.Convert.ToDateTime( timeFormat );
			}
			set 
			{
				SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "current_session_start", value.ToUniversalTime().ToString() );
			}
		}

		/// <summary>
		/// Last recorded UTC time of the current session.
		/// </summary>
		public DateTime CurrentSessionTime
		{
			get 
			{
				// Same storage rules as LastSessionEnd.
				string timeFormat = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.User, "current_session_time", DateTime.UtcNow.ToString(), true );
				return System.Convert.ToDateTime( timeFormat );
			}
			set 
			{
				SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "current_session_time", value.ToUniversalTime().ToString() );
			}
		}
		
		/// <summary>
		/// Total number of consecutive day plays.
		/// </summary>
		public uint ConsecutiveDayPlays
		{
			get 
			{
				// Stored as int, and the two casts round-trip every uint: e.g. 3000000000 is
				// stored as -1294967296 and read back as 3000000000.
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "consecutive_day_plays", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "consecutive_day_plays", (int)value );
			}
		}
		
		/// <summary>
		/// Total number of consecutive month plays.
		/// </summary>
		public uint ConsecutiveMonthPlays
		{
			get 
			{
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "consecutive_month_plays", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "consecutive_month_plays", (int)value );
			}
		}
		
		/// <summary>
		/// Total number of hours that the user has spent playing songs.
		/// </summary>
		public float HoursPlayingSongs
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "hours_playing_songs", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.User, "hours_playing_songs", value );
			}
		}
		
		/// <summary>
		/// Id of the last song that the user played.
		/// </summary>
		public int LastPlayedSongId
		{
			get 
			{
				// -1 means no song has been played yet.
				return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_song_id", -1, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_song_id", value );
			}
		}
		
		/// <summary>
		/// Id of the last chart that the user played.
		/// </summary>
		public int LastPlayedChartId
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_chart_id", -1, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_chart_id", value );
			}
		}
		
		/// <summary>
		/// Points earned in the last gameplay session.
		/// </summary>
		public int LastPlayedPoints
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_points", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_points", value );
			}
		}
		
		/// <summary>
		/// Points improved in the last gameplay session.
		/// </summary>
		public int LastPlayedImprovedPoints
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_improved_points", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_improved_points", value );
			}
		}
		
		/// <summary>
		/// Grade earned in the last gameplay session.
		/// </summary>
		public ChartGrade LastPlayedGrade
		{
			get 
			{
				return (ChartGrade)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_grade", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_grade", (int)value );
			}
		}
		
		/// <summary>
		/// Timing placement of the last gameplay session.
		/// </summary>
		public float LastPlayedPlacement
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "last_played_placement", 0 );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.User, "last_played_placement", value );
			}
		}
		
		/// <summary>
		/// Early timing of the last gameplay session.
		/// </summary>
		public float LastPlayedEarlyTiming
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "last_played_early_timing", 0 );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.User, "last_played_early_timing", value );
			}
		}

		/// <summary>
		/// Late timing of the last gameplay session.
		/// </summary>
		public float LastPlayedLateTiming
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "last_played_late_timing", 0 );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.User, "last_played_late_timing", value );
			}
		}

		/// <summary>
		/// Maximum combo achieved in the last gameplay session.
		/// </summary>
		public int LastPlayedMaxCombo
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_max_combo", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_max_combo", value );
			}
		}
		
		/// <summary>
		/// Chart difficulty of the last gameplay session.
		/// </summary>
		public Song.Difficulty LastPlayedDifficulty
		{
			get 
			{
				return (Song.Difficulty)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_difficulty", (int)Song.Difficulty.Easy, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_difficulty", (int)value );
			}
		}
		
		/// <summary>
		/// Chart level of the last gameplay session.
		/// </summary>
		public int LastPlayedLevel
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "last_played_level", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "last_played_level", value );
			}
		}
				
		/// <summary>
		/// Song bpm of the last gameplay session.
		/// </summary>
		public float LastPlayedBpm
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "last_played_bpm", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.User, "last_played_bpm", value );
			}
		}
		
		/// <summary>
		/// Total number of consecutive song plays.
		/// </summary>
		public uint ConsecutiveSongPlays
		{
			get 
			{
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "consecutive_song_plays", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "consecutive_song_plays", (int)value );
			}
		}
		
		/// <summary>
		/// Total number of consecutive chart plays.
		/// </summary>
		public uint ConsecutiveChartPlays
		{
			get 
			{
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "consecutive_chart_plays", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "consecutive_chart_plays", (int)value );
			}
		}
		
		/// <summary>
		/// Total number of consecutive gameplay resets.
		/// </summary>
		public uint ConsecutiveGameplayResets
		{
			get 
			{
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "consecutive_gameplay_resets", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "consecutive_gameplay_resets", (int)value );
			}
		}

		/// <summary>
		/// Total number of consecutive gameplay exits.
		/// </summary>
		public uint ConsecutiveGameplayExists
		{
			get 
			{
				// Keep the key text as written; a different spelling would miss the values already
				// stored on devices.
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "consecutive_gameplay_exists", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "consecutive_gameplay_exists", (int)value );
			}
		}

		/// <summary>
		/// Time of music remaining when the player exited or restarted a song.
		/// </summary>
		public float GameplayTimeRemainingOnEnd
		{
			get 
			{
				// Keep the key text as written; a different spelling would miss the values already
				// stored on devices.
				return SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "gameplay_time_remaning_on_end_or_restart", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.User, "gameplay_time_remaning_on_end_or_restart", value );
			}
		}
		
		/// <summary>
		/// Lifebar remaining when the player exited or restarted a song.
		/// </summary>
		public float GameplayRemainingLifebar
		{
			get 
			{
				return SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "gameplay_remaning_lifebar", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.User, "gameplay_remaning_lifebar", value );
			}
		}
		
		/// <summary>
		/// Total number of posts made on facebook.
		/// </summary>
		public uint FacebookPosts
		{
			get 
			{
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "facebook_posts", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "facebook_posts", (int)value );
			}
		}
		
		/// <summary>
		/// Total number of posts made on twitter.
		/// </summary>
		public uint TwitterPosts
		{
			get 
			{
				return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "twitter_posts", 0, true );
			}
			set 
			{ 
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "twitter_posts", (int)value );
			}
		}
		
		/// <summary>
		/// If the user rated the App.
		/// </summary>
		public bool RatedApp
		{
			get 
			{
				// Any non-zero stored value reads as true.
				return ( 0 == SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "rated_app", 0, true ) ) ? false : true;
			}
			set 
			{
				SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "rated_app", value ? 1 : 0 );
			}
		}
	}
	
	/// <summary>
	/// A tracking object that tracks various stats for all users of this application,
	/// which includes both guests and logged in users.
	/// </summary>
	public TrackedStats Stats = new TrackedStats();
	
	/// <summary>
	/// Holds Friend components on child objects of this manager. RefreshFriends reuses or destroys
	/// them, and OnLogoutSucceeded destroys them all.
	/// </summary>
	protected List<Friend> friends = new List<Friend>();
	
	/// <summary>
	/// Starts true, so FriendsRefreshPending stays true until RefreshFriends runs with a loaded
	/// profile.
	/// </summary>
	protected bool friendsNeedRefresh = true;
	
	protected Song.Difficulty preferredDifficulty;

	/// <summary>
	/// This is the user record that stores all persistent information about
	/// their account from the server.
	/// </summary>
	protected DbRecordLink<DbUserAccount> accountLink = new DbRecordLink<DbUserAccount>();

	/// <summary>
	/// This is the user record associated with a specific platform.
	/// </summary>
	protected DbRecordLink<DbUserPlatformStats> platformStatsLink = new DbRecordLink<DbUserPlatformStats>();

	/// <summary>
	/// Legal text and id of the last EULA received from the server.
	/// </summary>
	protected string eulaText;
	/// <summary>
	/// 0 means no agreement id has been read; the check request resets it before each call.
	/// </summary>
	protected int eulaId;

	/// <summary>
	/// Legal text and id of the last terms of service received from the server.
	/// </summary>
	protected string tosText;
	/// <summary>
	/// 0 means no terms id has been read; the check request resets it before each call.
	/// </summary>
	protected int tosId;

	/// <summary>
	/// Server time as last reported by the server.
	/// </summary>
	protected DateTime lastKnownServerTime = DateTime.MinValue;

	/// <summary>
	/// Kept in memory only. ClearCredentials, which SaveProfile(true) calls, empties both.
	/// </summary>
	private string loginEmail = string.Empty;

	private string loginPassword = string.Empty;

	/// <summary>
	/// This is the last status that was communicated to the server.
	/// </summary>
	protected RichPresenceStatus richPresenceStatus = RichPresenceStatus.Offline;
		
	/// <summary>
	/// This is the last event that was set to be communicated to the server.
	/// </summary>
	protected string lastEventNotice;

	/// <summary>
	/// An internal flag that triggers a new status to be pushed through
	/// the rich presence server message.
	/// </summary>
	protected bool statusDirty = false;
	
	/// <summary>
	/// An internal flag that triggers a new event to be pushed through
	/// the rich presence server message.
	/// </summary>
	protected bool eventDirty = false;

	/// <summary>
	/// Returns the offer redemptions that are stored as still pending.
	/// </summary>
	public List<OfferRedemptionTicket> GetPendingRedemptions()
	{
		// Reads back the XML written by SetPendingRedemptions; an empty or missing value gives an
		// empty list.
		List<OfferRedemptionTicket> tickets = new List<OfferRedemptionTicket>();
		string pendingXml = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.User, "pending_redemptions", string.Empty, true );
		if ( !string.IsNullOrEmpty( pendingXml ) )
		{
			DbXmlReader curElem = new DbXmlReader( pendingXml );
			while ( curElem.Read() )
			{
				if ( curElem.tagName == "OfferRedemptionTicket" && curElem.isOpeningTag )
				{
					int type_value = -1;
					string receipt_value = string.Empty;
					string product_id_value = string.Empty;
					
					while ( curElem.Read() )
					{
						if ( curElem.tagName == "OfferRedemptionTicket" && !curElem.isOpeningTag )
						{
							break;
						}
						
						if ( curElem.tagName == "Type" && curElem.isOpeningTag )
						{
							// A Type that is not a number throws out of this method.
							type_value = System.Convert.ToInt32( curElem.content );
						}
						else if ( curElem.tagName == "Receipt" && curElem.isOpeningTag )
						{
							receipt_value = curElem.content;
						}
						else if ( curElem.tagName == "ProductId" && curElem.isOpeningTag )
						{
							product_id_value = curElem.content;
						}
					}
					
					// Type stays -1 when the Type tag was absent, and such tickets are skipped. A
					// missing ProductId or Receipt leaves an empty string.
					if ( type_value != -1 && receipt_value != null && product_id_value != null )
					{
						tickets.Add( new OfferRedemptionTicket( (OfferRedemptionTicket.OfferType)type_value, product_id_value, receipt_value ) );
					}
				}
			}
		}
		
		return tickets;
	}

	/// <summary>
	/// Stores the given offer redemptions as pending.
	/// </summary>
	public void SetPendingRedemptions( List<OfferRedemptionTicket> list )
	{
		// Replaces the whole stored list; an empty list stores an empty string.
		string pendingXml = string.Empty;
		foreach ( OfferRedemptionTicket ticket in list )
		{
			// E.g. type 2, product p1, receipt r1 gives
			// <OfferRedemptionTicket><Type>2</Type><ProductId>p1</ProductId><Receipt>r1</Receipt></OfferRedemptionTicket>.
			pendingXml = string.Concat( new object[] {
				pendingXml,
				"<OfferRedemptionTicket><Type>", (int)ticket.Type,
				"</Type><ProductId>", ticket.ProductId,
				"</ProductId><Receipt>", ticket.Receipt,
				"</Receipt></OfferRedemptionTicket>" } );
		}
		
		SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "pending_redemptions", pendingXml );
	}
	
	/// <summary>
	/// Call this function in order to push a new user status to the backend server
	/// request, which goes out at the next poll interval.
	/// </summary>
	/// <param name='status'>
	/// The new status for the user.
	/// </param>
	public void SetRichPresenceStatus( RichPresenceStatus status )
	{
		// Guests are forced to Offline, and this call leaves statusDirty alone, so it posts
		// nothing for them.
		if ( IsGuest )
		{
			richPresenceStatus = RichPresenceStatus.Offline;
			return;	
		}
		
		// For a logged-in user, Offline changes nothing here. NoChange keeps the stored status but
		// still marks it dirty, so the same status is posted again.
		if ( status != RichPresenceStatus.Offline )
		{		
			if ( status != RichPresenceStatus.NoChange )
			{
				richPresenceStatus = status;
			}
			statusDirty = true;
		}		
	}
	
	/// <summary>
	/// Call this function in order to set a new event to be posted to the backend server
	/// with the next status update.
	/// </summary>
	/// <param name='eventNotice'>
	/// The new event to be posted.
	/// </param>
	public void SetRichPresenceEvent( string eventNotice )
	{
		// Setting an event does not mark the status dirty. The event only goes out with the next
		// status post.
		if ( IsGuest )
		{
			lastEventNotice = string.Empty;
			eventDirty = false;
			return;	
		}

		lastEventNotice = eventNotice;
		eventDirty = true;		
	}
	
	/// <summary>
	/// True if the tutorial is required for the user.
	/// </summary>
	public bool IsTutorialRequired
	{
		get
		{
			return _bTutorialRequired;
		}
		set
		{
			_bTutorialRequired = value;
		}
	}
	private bool _bTutorialRequired = false;

	/// <summary>
	/// True if registration is required for the user.
	/// </summary>
	public bool IsRegistrationRequired
	{
		get
		{
			return _bRegistrationRequired;
		}
		set
		{
			_bRegistrationRequired = value;
		}
	}
	private bool _bRegistrationRequired = false;

	/// <summary>
	/// True while a new account is being made: from accepted new account credentials until the
	/// registration ends or a login succeeds.
	/// </summary>
	public bool IsCreatingNewAccount
	{
		get
		{
			return _bCreatingNewAccount;
		}
		set
		{
			_bCreatingNewAccount = value;
		}
	}
	private bool _bCreatingNewAccount = false;

	/// <summary>
	/// Returns true if the tutorial has ever been played by the user.
	/// </summary>
	public bool FirstTimeTutorialPlayed
	{
		get
		{
			return _bFirstTimeTutorialPlayed;
		}
		set
		{
			_bFirstTimeTutorialPlayed = value;
		}
	}
	private bool _bFirstTimeTutorialPlayed = false;

	/// <summary>
	/// Returns true if a logged in user has a subscription receipt code.
	/// </summary>
	public bool HasSubscriptionReceipt
	{
		get
		{
			if ( IsProfileLoaded )
			{
				if ( !IsGuest )
				{
					if ( !string.IsNullOrEmpty( platformStatsLink.record.SubscriptionReceiptCode ) )
					{
						return true;
					}
				}
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Returns true if the subscription receipt code matches the hash of the
	/// subscription expiration and the user id.
	/// </summary>
	public bool IsSubscriptionHashValid
	{
		get
		{
			if ( IsProfileLoaded && !IsGuest )
			{
				if ( SubscriptionDaysRemaining > SubscriptionDaysRemainingCached )
				{
					return false;
				}

				string validationFlag = platformStatsLink.record.SubscriptionReceiptCode;
				if ( string.IsNullOrEmpty( validationFlag ) )
				{
					return false;				
				}
				
				if ( platformStatsLink.record.SubscriptionExpiration == null )
				{
					return false;
				}

				// E.g. user 42 hashes the expiration's DbFormat text followed by "42".
				string hashSource = string.Concat( platformStatsLink.record.SubscriptionExpiration.DbFormat, SubSystem<UserAccountMgr>.Instance.UserId.ToString() );
				
				byte[] hashSourceBytes = System.Text.Encoding.ASCII.GetBytes( hashSource );
				byte[] result = System.Security.Cryptography.MD5.Create().ComputeHash( hashSourceBytes );
			
				// BitConverter gives byte pairs joined by dashes. Removing the dashes and
				// lowercasing gives 32 lowercase hex characters. The comparison is exact, so an
				// uppercase receipt does not match.
				string md5String = System.BitConverter.ToString(result).Replace("-", string.Empty).ToLower();
				return 0 == string.Compare( md5String, validationFlag, System.StringComparison.InvariantCulture );
			}
			
			return false;
		}
	}

	/// <summary>
	/// True if the subscription hash is valid and the subscription has days remaining.
	/// The result is cached until the server time changes or the login state changes.
	/// </summary>
	public bool IsSubscriptionValid
	{
		get
		{
			// The cached result is cleared by DoLoginRequestSucceeded, OnLogoutSucceeded and the
			// ServerTime setter.
			if ( _bValidSubscription.HasValue )
			{
				return _bValidSubscription.Value;
			}
		
			// 0 days remaining still counts as valid. Only a negative count, including the -1 for
			// no subscription, is invalid.
			_bValidSubscription = IsSubscriptionHashValid && !( SubscriptionDaysRemaining < 0 );
			return _bValidSubscription.Value;
		}
	}
	private System.Nullable<bool> _bValidSubscription;

	/// <summary>
	/// True if the user had a subscription and it has run out.
	/// </summary>
	public bool IsMonkeyPlusExpired
	{
		get
		{
			return HasSubscriptionReceipt && SubscriptionDaysRemaining < 0;
		}
	}

	/// <summary>
	/// Whole days since the subscription ran out, as text.
	/// </summary>
	public string DaysSincePlusExpired
	{
		get
		{
			// E.g. -3 days remaining gives "3", and any count of 0 or more gives "0". The -1
			// returned without a subscription gives "1".
			return Mathf.Max( 0, -SubscriptionDaysRemaining ).ToString();
		}
	}
	
	/// <summary>
	/// This is the difference in days between the last known server time and the
	/// subscription expiration, or -1 if there is no subscription.
	/// </summary>
	public int SubscriptionDaysRemaining
	{
		get
		{
			// Without a stored server time, the device's UTC clock is used and the cached count is
			// left as it was. With one, the cached count is first reset to int.MaxValue.
			DateTime curServerTime = LastKnownServerTime;
			if ( curServerTime == DateTime.MinValue )
			{
				curServerTime = DateTime.UtcNow;
			}
			else
			{
				SubscriptionDaysRemainingCached = int.MaxValue;
			}
			
			if ( IsProfileLoaded )
			{
				if ( !IsGuest )
				{
					if ( curServerTime != DateTime.MinValue ) 
					{
						if ( platformStatsLink.record.SubscriptionExpiration != null )
						{
							// A positive span with a part day rounds up: 10 days 5 hours gives 11,
							// and exactly 10 days gives 10. A negative span is not rounded, e.g.
							// -2 days -3 hours gives -2. Seconds alone never add a day.
							TimeSpan ts_eobTimestamp = platformStatsLink.record.SubscriptionExpiration.Date - curServerTime;
							
							int daysRemainingLoss = 0;
							if ( ts_eobTimestamp.Hours > 0 || ts_eobTimestamp.Minutes > 0 )
							{
								daysRemainingLoss = 1;
							}
	
							int daysRemaining = ts_eobTimestamp.Days;
							// The result is also stored as the cached count for the current
							// receipt.
							return SubscriptionDaysRemainingCached = daysRemaining + daysRemainingLoss;
						}
					}
				}
			}

			// Also -1 for a guest, when no profile is loaded, or when there is no expiration.
			return -1;
		}
	}

	/// <summary>
	/// Provides the texture to use for displaying the user avatar.
	/// </summary>
	public Texture2D Avatar
	{
		get
		{
			Texture2D useTexture = null;
			
			if ( _loadedAvatar != null )
			{
				useTexture = _loadedAvatar;
			}
			else
			{
				useTexture = DefaultAvatar;
			}

			return useTexture;
		}
	}

	/// <summary>
	/// Works out the tier on the device from a rank and GlobalTotalRanked. GlobalRankTierName, by
	/// contrast, uses the tier stored from the server.
	/// </summary>
	public string GetRankTierSpriteNameByRank( int rank )
	{
		int tierPick = GetRankTier( rank );
		
		// Tiers run from 0 to 21, so GlobalRankTiers needs 22 names to cover every rank. A shorter
		// array gives DefaultUnranked for the missing tiers.
		if ( tierPick >= 0 && tierPick < GlobalRankTiers.Length )
		{
			return GlobalRankTiers[ tierPick ];
		}
		
		return DefaultUnranked;
	}
	
	/// <summary>
	/// Ranks 1 to 300 use fixed bands. Below that, the tier depends on how far down the remaining
	/// players the rank sits. E.g. 10300 ranked players and rank 2800: (2800 - 300) / 10000 = 0.25,
	/// tier 15.
	/// </summary>
	private int GetRankTier( int rank )
	{
		float fractionBelowTop300 = 0.0f;
		// GlobalTotalRanked defaults to 1, so with no stored total any rank over 300 gets fraction
		// 0 and tier 11.
		int rankedBelowTop300 = GlobalTotalRanked - 300;
		if ( rankedBelowTop300 > 0 )
		{
			if ( rank > 300 )
			{
				fractionBelowTop300 = (float)( rank - 300 ) / (float)rankedBelowTop300;
			}
		}

		// Top 300 rankings by rank...
		if ( rank == 1 )
			return 0;
		if ( rank == 2 )
			return 1;
		if ( rank == 3 )
			return 2;
		if ( rank <= 5 )
			return 3;
		if ( rank <= 10 )
			return 4;
		if ( rank <= 25 )
			return 5;
		if ( rank <= 75 )
			return 6;
		if ( rank <= 100 )
			return 7;
		if ( rank <= 125 )
			return 8;
		if ( rank <= 200 )
			return 9;
		if ( rank <= 300 )
			return 10;

		// Below that by fraction of the remaining ranked players...
		if ( fractionBelowTop300 <= 0.050f )
			return 11;
		if ( fractionBelowTop300 <= 0.100f )
			return 12;
		if ( fractionBelowTop300 <= 0.150f )
			return 13;
		if ( fractionBelowTop300 <= 0.200f )
			return 14;
		if ( fractionBelowTop300 <= 0.300f )
			return 15;
		if ( fractionBelowTop300 <= 0.400f )
			return 16;
		if ( fractionBelowTop300 <= 0.500f )
			return 17;
		if ( fractionBelowTop300 <= 0.600f )
			return 18;
		if ( fractionBelowTop300 <= 0.700f )
			return 19;
		if ( fractionBelowTop300 <= 0.800f )
			return 20;

		return 21;
	}

	/// <summary>
	/// Provides the sprite name to use for displaying the global rank tier.
	/// </summary>
	public string GlobalRankTierName
	{
		get
		{	
			int tierPick = GlobalRankTier;
			
			// -1 is the stored default when the server has not sent a tier.
			if ( tierPick != -1 && tierPick < GlobalRankTiers.Length )
			{
				return GlobalRankTiers[ tierPick ];
			}
			
			return DefaultUnranked;
		}
	}
	
	///<summary>
	///Provides the sprite name to use for displaying the last displayed global rank tier.
	///</summary>
	public string GlobalRankTierLastDisplayedName
	{
		get
		{
			int tierPick = GlobalRankTierLastDisplayed;
			
			if ( tierPick != -1 && tierPick < GlobalRankTiers.Length )
			{
				return GlobalRankTiers[ tierPick ];
			}
			
			return DefaultUnranked;
		}
	}
	
	/// <summary>
	/// Returns true if the user has no loaded account.
	/// </summary>
	public bool IsGuest
	{
		get
		{
			// With no loaded profile UserId is -1, so anyone without a loaded profile is a guest.
			return UserId < 0;
		}
	}
	
	/// <summary>
	/// Returns true if the user has accepted the guest status.
	/// </summary>
	public bool AcceptedGuestStatus
	{
		get
		{
			return ( 0 == SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "accepted_guest_status", 0, true ) ) ? false : true;
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "accepted_guest_status", value ? 1 : 0 );
		}
	}
	
	/// <summary>
	/// Returns the user id of the loaded account, or -1 if there is none.
	/// </summary>
	public int UserId
	{
		get
		{
			int userId;
			
			if ( IsProfileLoaded )
			{
				userId = accountLink.record.Id;
			}
			else
			{
				userId = -1;
			}

			return userId;
		}
	}
	
	/// <summary>
	/// Counts down the plays until the user is prompted to rate the app.
	/// </summary>
	public void RateAppCountCycle()
	{
		uint rateAppCycle = PlaysUntilRateApp;
		// Stops at 0 instead of wrapping to uint.MaxValue.
		if ( rateAppCycle != 0 )
		{
			PlaysUntilRateApp = rateAppCycle - 1;
		}
	}
		
	/// <summary>
	/// Prompts the user to rate the app once the play count has run down.
	/// </summary>
	public void RateAppCheckAndPrompt()
	{
		uint rateAppCycle = PlaysUntilRateApp;
		if ( rateAppCycle == 0 )
		{
			// While the count stays at 0, this prompts on every call until the user rates or
			// declines. REMIND restarts the count at 10.
			if ( !Stats.RatedApp && !RateAppDeclined )
			{
				AndroidRateUsPopUp genericDialog = AndroidRateUsPopUp.Create(
					Localize.GetText("RATE_APP_TITLE"), 
					Localize.GetText("RATE_APP_MSG"), 
					"market://details?id=com.example.rhythmgame");
				
		        genericDialog.OnComplete += delegate(AndroidDialogResult result) {
		        	switch( result )
		        	{
		        	case AndroidDialogResult.RATED:
						Stats.RatedApp = true;
						break;
						
					case AndroidDialogResult.REMIND:
						PlaysUntilRateApp = 10;
						break;

					case AndroidDialogResult.DECLINED:
						RateAppDeclined = true;
						break;
		        	}
		        };
			}
		}
	}

	/// <summary>
	/// Count of plays left until the user is prompted to rate the app.
	/// </summary>
	public uint PlaysUntilRateApp
	{
		get
		{
			// Starts at 10 plays when nothing is stored.
			return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "plays_until_rate_app", 10, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "plays_until_rate_app", (int)value );
		}
	}

	/// <summary>
	/// True if the user declined to rate the app.
	/// </summary>
	public bool RateAppDeclined
	{
		get
		{
			return ( 0 == SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "declined_rate_app", 0, true ) ) ? false : true;
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "declined_rate_app", value ? 1 : 0 );
		}
	}
	
	/// <summary>
	/// Returns the facebook id linked with the loaded account.
	/// </summary>
	public string FacebookId
	{
		get
		{
			if ( IsProfileLoaded )
			{
				return accountLink.record.FacebookUserId;
			}
			
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Returns true if facebook friends are added automatically.
	/// </summary>
	public bool FacebookAutoFriends
	{
		get
		{
			return ( 0 == SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "facebook_auto_friends", 0, true ) ) ? false : true;
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "facebook_auto_friends", value ? 1 : 0 );
		}
	}
	
	/// <summary>
	/// Returns true if we are allowed to auto-post on facebook.
	/// </summary>
	public bool FacebookAutoPost
	{
		get
		{
			return ( 0 == SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "facebook_auto_post", 0, true ) ) ? false : true;
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "facebook_auto_post", value ? 1 : 0 );
		}
	}

	/// <summary>
	/// Returns true if we are allowed to auto-post on twitter.
	/// </summary>
	public bool TwitterAutoPost
	{
		get
		{
			return ( 0 == SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "twitter_auto_post", 0, true ) ) ? false : true;
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "twitter_auto_post", value ? 1 : 0 );
		}
	}
		
	/// <summary>
	/// Returns the rank tier last set by the server.
	/// </summary>
	public int GlobalRankTier
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "global_rank_tier", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "global_rank_tier", value );
		}
	}
		
	/// <summary>
	/// Returns the rank tier that was last displayed to the user.
	/// </summary>
	public int GlobalRankTierLastDisplayed
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "global_rank_tier_last_displayed", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "global_rank_tier_last_displayed", value );
		}
	}
	
	/// <summary>
	/// This is the last known global score as last set by the server.
	/// </summary>
	public int GlobalScore
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "global_score", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "global_score", value );
		}
	}
	
	/// <summary>
	/// This is the last known global rank as last set by the server.
	/// </summary>
	public int GlobalRank
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "global_rank", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "global_rank", value );
		}
	}
		
	/// <summary>
	/// The username of the loaded account, or "Guest".
	/// </summary>
	public string Username
	{
		get
		{
			if ( IsProfileLoaded && !IsGuest )
			{
				return accountLink.record.Username;
			}
			
			return "Guest";
		}
	}
	
	/// <summary>
	/// The login auth of the loaded account, or "invalid".
	/// </summary>
	public string LoginAuth
	{
		get
		{
			if ( IsProfileLoaded && !IsGuest )
			{
				return accountLink.record.Auth;
			}
			
			return "invalid";
		}
	}

	/// <summary>
	/// The unlock flags of the loaded account, or 0.
	/// </summary>
	public uint ProfileFlags
	{
		get
		{
			if ( IsProfileLoaded && !IsGuest )
			{
				return accountLink.record.UnlockFlags;
			}
			
			return 0;
		}
	}

	/// <summary>
	/// Returns true if the guest has accepted the latest EULA and TOS versions.
	/// </summary>
	public bool IsGuestEulaAndTosCurrent
	{
		get
		{
			// Both accepted and latest versions default to -1, so with nothing stored the guest
			// counts as current.
			if ( AcceptedGuestEulaVersion >= LatestGuestEulaVersion )
			{
				return AcceptedGuestTosVersion >= LatestGuestTosVersion;
			}
			
			return false;
		}
	}

	public int AcceptedGuestEulaVersion
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "accepted_guest_eula_version", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "accepted_guest_eula_version", value );
		}
	}

	public int AcceptedGuestTosVersion
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "accepted_guest_tos_version", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "accepted_guest_tos_version", value );
		}
	}

	public int LatestGuestEulaVersion
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "latest_guest_eula_version", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "latest_guest_eula_version", value );
		}
	}

	public string LatestGuestEulaText
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "latest_guest_eula_text", string.Empty, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "latest_guest_eula_text", value );
		}
	}

	public int LatestGuestTosVersion
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "latest_guest_tos_version", -1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "latest_guest_tos_version", value );
		}
	}

	public string LatestGuestTosText
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "latest_guest_tos_text", string.Empty, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "latest_guest_tos_text", value );
		}
	}

	/// <summary>
	/// Each request must get this manager through Init before it is used, since Init casts it to
	/// UserAccountMgr for accountManager.
	/// </summary>
	protected override void OnInitialized()
	{
		LoginRequest.Init( this );
		LogoutRequest.Init( this );
		RegisterRequest.Init( this );
		DeviceAssociationRequest.Init( this );
		RecoverPasswordRequest.Init( this );
		SyncProfileRequest.Init( this );
		ValidateSessionRequest.Init( this );
		SyncScoreRequest.Init( this );
		AddFriendRequest.Init( this );
		AddFacebookFriendRequest.Init( this );
		CreateTeamRequest.Init( this );
		AvatarImgRequest.Init( this );
		CheckTermsOfServiceRequest.Init( this );
		AcceptTermsOfServiceRequest.Init( this );
		CheckEndUserLicenceAgreementRequest.Init( this );
		AcceptEndUserLicenceAgreementRequest.Init( this );
		CheckNewAccountCredentialsRequest.Init( this );
		LinkFacebookRequest.Init( this );
		RichPresenceRequest.Init( this );
		VerifyAdWatchedRequest.Init( this );
		SyncInfoRequest.Init( this );
		
		// The presence loop runs for the life of this component.
		StartCoroutine( CheckRichPresenceStatus() );
		LoginRequest.OnRequestSucceeded += DoLoginRequestSucceeded;
		LogoutRequest.OnRequestSucceeded += OnLogoutSucceeded;
		RegisterRequest.OnRequestSucceeded += DoRegisterRequestSucceeded;
		// Passing the credential check starts the creating-account state; a failed or finished
		// registration ends it.
		RegisterRequest.OnRequestFailed += delegate { IsCreatingNewAccount = false; };
		CheckNewAccountCredentialsRequest.OnRequestSucceeded += delegate { IsCreatingNewAccount = true; };
	}
	
	void DoRegisterRequestSucceeded(bool overrideWarnings)
	{
		IsCreatingNewAccount = false;
		SubSystem<AwardsMgr>.Instance.CheckAwards( AwardCheckTriggers.OnAccountCreated );
	}
	
	/// <summary>
	/// Indicates if a login request has failed and the status is still pending.
	/// </summary>
	public bool StatusPending
	{
		get
		{
			return _bStatusPending;
		}
		
		protected set
		{
			_bStatusPending = value;
		}
	}
	private bool _bStatusPending = false;
	
	/// <summary>
	/// Also run by ValidateSessionWebRequest when a validation is tracked as a login. The
	/// subscription result is cleared so it is worked out again for this account.
	/// </summary>
	void DoLoginRequestSucceeded(bool overrideWarning)
	{
		IsCreatingNewAccount = false;
		// Fetches the avatar from the server rather than the copy cached on the device.
		AvatarImgRequest.Execute( false );
		SubSystem<AnalyticsMgr>.Instance.SetUserID( UserId.ToString() );
		
		SubSystem<AwardsMgr>.Instance.CheckAwards( AwardCheckTriggers.OnLoggedIn );
		
		SetRichPresenceStatus( RichPresenceStatus.Online );
		
		AcceptedGuestStatus = false;
		
		_bValidSubscription = null;
		
		if ( OnLogin != null )
		{
			OnLogin();
		}
	}
	
	/// <summary>
	/// Provides the current amount of XP that the user has in their account,
	/// for either a guest or a registered user.
	/// </summary>
	public float Experience
	{
		get
		{		
			if ( IsProfileLoaded )
			{
				return accountLink.record.Xp;
			}
			else 
			{
				// Guest XP comes from the local store, clamped at 0. SetXp only changes a loaded
				// profile.
				return Mathf.Max( 0, SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.User, "xp", 0 ) );
			}
		}
	}
	
	public void SetXp( float xp)
	{
		if ( IsProfileLoaded )
		{
			accountLink.record.Xp = xp;
		}
	}
	
	/// <summary>
	/// Provides the current level of the user, for either a guest or a registered user.
	/// </summary>
	public uint Level
	{
		get
		{
			if ( IsProfileLoaded )
			{
				return accountLink.record.Level;
			}
			else 
			{
				// Clamped at 0 before the cast, so a negative stored level does not wrap to a
				// large uint.
				return (uint)Mathf.Max( 0, SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "level", 0, true ) );
			}
		}
	}

	public void SetLevel( uint level )
	{
		if ( IsProfileLoaded )
		{
			accountLink.record.Level = level;
		}
	}
	
	/// <summary>
	/// Returns the squared next level.
	/// </summary>
	public float NextLevelFactor
	{
		get
		{
			// E.g. level 4 gives 25 here and 16 from LevelFactor.
			uint useLevel = Level + 1;
			return (float)useLevel * (float)useLevel;
		}
	}

	/// <summary>
	/// Returns the squared current level.
	/// </summary>
	public float LevelFactor
	{
		get
		{
			uint useLevel = Level;
			return (float)useLevel * (float)useLevel;
		}
	}

	/// <summary>
	/// Returns the number of coins of the user.
	/// </summary>
	public uint Coins
	{
		get
		{
			if ( IsProfileLoaded )
			{
				return platformStatsLink.record.Coins;
			}
				
			int[] maxCoins = new int[ 1 ];
			maxCoins[ 0 ] = SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "coins", 0, true );
				
			return (uint)Mathf.Max( maxCoins );
		}
	}

	/// <summary>
	/// Chart difficulty that the user prefers.
	/// </summary>
	public Song.Difficulty PreferredDifficulty
	{
		get
		{
			return preferredDifficulty;
		}
		set
		{
			preferredDifficulty = value;
		}
	}

	/// <summary>
	/// Returns false for guests; otherwise true unless the ad watch rewards are used up
	/// and the quota reset date has not yet passed.
	/// </summary>
	public bool IsSubscriptionExpired
	{
		get
		{
			if ( IsProfileLoaded )
			{
				if ( platformStatsLink.record.WatchAdsRemaningRewards <= 0 && platformStatsLink.record.WatchAdsQuotaResetDate != null )
				{
					// With no stored server time, LastKnownServerTime is DateTime.MinValue. No
					// reset date is earlier than that, so this reads false.
					return platformStatsLink.record.WatchAdsQuotaResetDate.Date < LastKnownServerTime;
				}
				
				return true;
			}
			
			return false;
		}
	}

    /// <summary>
    /// Calculates the score overview over all visible songs on a background thread.
    /// </summary>
    public IEnumerator CalcScoreOverview(CalcScoreFinishedEvent onFinishedEvent)
    {
    	CielaSpike.Task trig;
		// Waits until CalcScoreOverviewLoop has finished. The result goes to onFinishedEvent, not
		// to the caller.
		yield return this.StartCoroutineAsync( CalcScoreOverviewLoop( onFinishedEvent ), out trig );
    }

	/// <summary>
	/// Raw version of the calculation of the score overview, reading the charts
	/// on the main thread and counting on a background thread.
	/// </summary>
	protected IEnumerator CalcScoreOverviewLoop(CalcScoreFinishedEvent onFinishedEvent)
	{
		// Ninja.JumpToUnity and JumpBack switch between the Unity main thread and the background
		// thread. Song and chart data are read on the main thread and tallied on the background
		// one.
		yield return Ninja.JumpToUnity;
		
		ScoreOverviewData result = default( ScoreOverviewData );
		
		// A null callback ends the coroutine before any work is done.
		if ( result.Null() || onFinishedEvent.Null() )
		{
			yield break;
		}
		
		result.Reset();

		uint totalGradeIfEasyPlayed = 0;
		uint totalGradeIfHardPlayed = 0;
		uint totalGradeIfMasterPlayed = 0;
		uint totalGradeIfWildPlayed = 0;
		uint totalGrade = 0;
		
		Song[] songList = null;
		{
			List<Song> visibleSongs = SubSystem<LibraryMgr>.Instance.VisibleSongs;
			songList = visibleSongs.ToArray();
		}
		
		Song[] the_songs = songList;
		foreach (Song curSong in the_songs)
		{
			ChartGrade EasyGrade = ChartGrade.NA;
			ChartGrade HardGrade = ChartGrade.NA;
			ChartGrade MasterGrade = ChartGrade.NA;
			ChartGrade WildGrade = ChartGrade.NA;
			
			uint EasyScore = 0;
			uint HardScore = 0;
			uint MasterScore = 0;
			uint WildScore = 0;

			yield return Ninja.JumpToUnity;

			bool easyValid = curSong.EasyChart.IsAvailable && curSong.EasyChart.NotNull();
			if ( easyValid )
			{
				EasyGrade = curSong.EasyChart.BestGrade;
				EasyScore = curSong.EasyChart.BestPoints;
			}

			bool hardValid = curSong.HardChart.IsAvailable && curSong.HardChart.NotNull();
			if ( hardValid )
			{
				HardGrade = curSong.HardChart.BestGrade;
				HardScore = curSong.HardChart.BestPoints;
			}

			bool masterValid = curSong.MasterChart.IsAvailable && curSong.MasterChart.NotNull();
			if ( masterValid )
			{
				MasterGrade = curSong.MasterChart.BestGrade;
				MasterScore = curSong.MasterChart.BestPoints;
			}

			bool wildValid = curSong.WildChart.IsAvailable && curSong.WildChart.NotNull();
			if ( wildValid )
			{
				WildGrade = curSong.WildChart.BestGrade;
				WildScore = curSong.WildChart.BestPoints;
			}

			yield return Ninja.JumpBack;
			
			result.totalSongs += 1;
			
			bool anyChartPlayed = false;
			
			if ( easyValid )
			{
				ChartGrade currentGrade = EasyGrade;
				uint currentScore = EasyScore;
	
				result.EasyCharts.totalPoints += currentScore;
				result.AllCharts.totalPoints += currentScore;
				
				result.EasyCharts.totalCharts += 1;
				result.AllCharts.totalCharts += 1;
				
				totalGradeIfEasyPlayed += (uint)currentGrade;
				totalGrade += (uint)currentGrade;
				
				// Easy is checked first and sets anyChartPlayed; the later charts OR into it.
				anyChartPlayed = currentGrade != ChartGrade.NA;
				if ( anyChartPlayed )
				{
					result.playedCharts.Add( curSong.EasyChart );
				}
				
				result.AllCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.AllCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.AllCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.AllCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.AllCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.AllCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.AllCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.AllCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.AllCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.AllCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.AllCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				// HexStar and every grade above it are counted together.
				result.AllCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;

				result.EasyCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.EasyCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.EasyCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.EasyCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.EasyCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.EasyCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.EasyCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.EasyCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.EasyCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.EasyCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.EasyCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				result.EasyCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;
			}
			
			if ( hardValid )
			{
				ChartGrade currentGrade = HardGrade;
				uint currentScore = HardScore;

				result.HardCharts.totalPoints += currentScore;
				result.AllCharts.totalPoints += currentScore;

				result.HardCharts.totalCharts += 1;
				result.AllCharts.totalCharts += 1;
				
				totalGradeIfHardPlayed += (uint)currentGrade;
				totalGrade += (uint)currentGrade;
				
				anyChartPlayed |= currentGrade != ChartGrade.NA;
				if ( currentGrade != ChartGrade.NA )
				{
					result.playedCharts.Add( curSong.HardChart );
				}
	
				result.AllCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.AllCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.AllCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.AllCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.AllCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.AllCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.AllCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.AllCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.AllCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.AllCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.AllCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				result.AllCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;

				result.HardCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.HardCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.HardCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.HardCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.HardCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.HardCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.HardCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.HardCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.HardCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.HardCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.HardCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				result.HardCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;
			}

			if ( masterValid )
			{
				ChartGrade currentGrade = MasterGrade;
				uint currentScore = MasterScore;

				result.MasterCharts.totalPoints += currentScore;
				result.AllCharts.totalPoints += currentScore;

				result.MasterCharts.totalCharts += 1;
				result.AllCharts.totalCharts += 1;
				
				totalGradeIfMasterPlayed += (uint)currentGrade;
				totalGrade += (uint)currentGrade;
				
				anyChartPlayed |= currentGrade != ChartGrade.NA;
				if ( currentGrade != ChartGrade.NA )
				{
					result.playedCharts.Add( curSong.MasterChart );
				}
	
				result.AllCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.AllCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.AllCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.AllCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.AllCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.AllCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.AllCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.AllCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.AllCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.AllCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.AllCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				result.AllCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;

				result.MasterCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.MasterCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.MasterCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.MasterCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.MasterCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.MasterCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.MasterCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.MasterCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.MasterCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.MasterCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.MasterCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				result.MasterCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;
			}
			
			if ( wildValid )
			{
				ChartGrade currentGrade = WildGrade;
				uint currentScore = WildScore;

				result.WildCharts.totalPoints += currentScore;
				result.AllCharts.totalPoints += currentScore;

				result.WildCharts.totalCharts += 1;
				result.AllCharts.totalCharts += 1;

				totalGradeIfWildPlayed += (uint)currentGrade;
				totalGrade += (uint)currentGrade;
				
				anyChartPlayed |= currentGrade != ChartGrade.NA;
				if ( currentGrade != ChartGrade.NA )
				{
					result.playedCharts.Add( curSong.WildChart );
				}
	
				result.AllCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.AllCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.AllCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.AllCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.AllCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.AllCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.AllCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.AllCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.AllCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.AllCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.AllCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				result.AllCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;

				result.WildCharts.chartsPlayed += currentGrade != ChartGrade.NA ? (uint)1 : 0;
				result.WildCharts.FailedCount += currentGrade == ChartGrade.Failed ? (uint)1 : 0;
				result.WildCharts.DCount += currentGrade == ChartGrade.D ? (uint)1 : 0;
				result.WildCharts.CCount += currentGrade == ChartGrade.C ? (uint)1 : 0;
				result.WildCharts.BCount += currentGrade == ChartGrade.B ? (uint)1 : 0;
				result.WildCharts.ACount += currentGrade == ChartGrade.A ? (uint)1 : 0;
				result.WildCharts.UniStarCount += currentGrade == ChartGrade.UniStar ? (uint)1 : 0;
				result.WildCharts.DuStarCount += currentGrade == ChartGrade.DuStar ? (uint)1 : 0;
				result.WildCharts.TriStarCount += currentGrade == ChartGrade.TriStar ? (uint)1 : 0;
				result.WildCharts.QuadStarCount += currentGrade == ChartGrade.QuadStar ? (uint)1 : 0;
				result.WildCharts.QuintStarCount += currentGrade == ChartGrade.QuintStar ? (uint)1 : 0;
				result.WildCharts.HexStarCount += ( currentGrade >= ChartGrade.HexStar ) ? (uint)1 : 0;
			}
				
			// A song counts as played when any of its available charts has a grade other than NA.
			if ( anyChartPlayed )
			{
				result.songsPlayed += 1;
			}
		}

		yield return Ninja.JumpToUnity;
		
		// Integer mean of the grade values, rounded down: e.g. a sum of 17 over 4 played charts
		// gives grade value 4. No played charts gives NA instead of dividing by zero.
		result.EasyCharts.avgGrade = result.EasyCharts.chartsPlayed == 0 ? 
			ChartGrade.NA : (ChartGrade)( (uint)totalGradeIfEasyPlayed / (uint)result.EasyCharts.chartsPlayed );
		result.HardCharts.avgGrade = result.HardCharts.chartsPlayed == 0 ? 
			ChartGrade.NA : (ChartGrade)( (uint)totalGradeIfHardPlayed / (uint)result.HardCharts.chartsPlayed );
		result.MasterCharts.avgGrade = result.MasterCharts.chartsPlayed == 0 ? 
			ChartGrade.NA : (ChartGrade)( (uint)totalGradeIfMasterPlayed / (uint)result.MasterCharts.chartsPlayed );	
		result.WildCharts.avgGrade = result.WildCharts.chartsPlayed == 0 ? 
			ChartGrade.NA : (ChartGrade)( (uint)totalGradeIfWildPlayed / (uint)result.WildCharts.chartsPlayed );	
		result.AllCharts.avgGrade = result.AllCharts.chartsPlayed == 0 ? 
			ChartGrade.NA : (ChartGrade)( (uint)totalGrade / (uint)result.AllCharts.chartsPlayed );

		result.dataReady = true;
		// Called on the main thread, after the last JumpToUnity.
		onFinishedEvent(result);
	}

	/// <summary>
	/// Returns the first banned word contained in the name, or null if there is none.
	/// </summary>
	public string CheckNameBlackList (string name)
	{
		// string.Contains is an ordinal, case-sensitive match, so a banned word in lowercase does
		// not catch a capitalised form. The first match in table order is returned.
		DbWordFilter[] iterList = DbTable<DbWordFilterTable, DbWordFilter>.CachedRecords.ToArray();
		
		foreach ( DbWordFilter curBan in iterList )
		{
			if ( name.Contains( curBan.Word ) )
			{
				return curBan.Word;
			}
		}
		
		return null;
	}

	protected override UserAccountMgr GetInstance()
	{
		return this;
	}

	/// <summary>
	/// True if both the account and the platform stats records are loaded.
	/// </summary>
	public bool IsProfileLoaded
	{
		get
		{
			// Both records are needed; an account record without its platform stats still counts
			// as not loaded.
			if ( accountLink != null && accountLink.record != null )
			{
				return platformStatsLink != null && platformStatsLink.record != null;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Rebuilds the profile from the values SaveProfile stored. Both ids must be saved (not -1). A
	/// record missing from its table is added as a placeholder with that id and then filled from
	/// storage.
	/// </summary>
	public void LoadProfile()
	{
		int lastLogin = SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "saved_profile_login_id", -1, true );
		int lastPlatformStats = SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "saved_profile_platform_stats_id", -1, true );

		if ( lastLogin > -1 && lastPlatformStats > -1 )
		{
			accountLink = new DbRecordLink<DbUserAccount>();
			
			DbUserAccount recLogin = DbRecord<DbUserAccount>.Table.FindRecord( lastLogin );
			if ( recLogin.Null() )
			{
				recLogin = new DbUserAccount();
				recLogin.Id = lastLogin;
				DbRecord<DbUserAccount>.Table.AddRecord( recLogin );
			}
			
			accountLink.Id = recLogin.Id;
			
			platformStatsLink = new DbRecordLink<DbUserPlatformStats>();
			
			DbUserPlatformStats recUserPlatformStats = DbRecord<DbUserPlatformStats>.Table.FindRecord( lastPlatformStats );
			if ( recUserPlatformStats.Null() )
			{
				recUserPlatformStats = new DbUserPlatformStats();
				recUserPlatformStats.Id = lastPlatformStats;
				DbRecord<DbUserPlatformStats>.Table.AddRecord( recUserPlatformStats );
			}
			
			platformStatsLink.Id = recUserPlatformStats.Id;	
			
			// Only the fields SaveProfile writes are restored; everything else on the records
			// keeps its default until a sync.
			accountLink.record.Auth = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "saved_profile_login_auth", "invalid", true );
			accountLink.record.Xp = SubSystem<DataStoreMgr>.Instance.GetFloat( DataStoreType.System, "saved_profile_xp", 0, true );
			accountLink.record.Username = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "saved_profile_username", "Guest", true );
			platformStatsLink.record.Coins = (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "saved_profile_coins", 0, true );
			accountLink.record.Level = (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "saved_profile_level", 0, true );

			// A missing or unparseable expiration is ignored; the new TimeStamp is kept either
			// way.
			try 
			{
				platformStatsLink.record.SubscriptionExpiration = new TimeStamp( false );
				platformStatsLink.record.SubscriptionExpiration.Date = DateTime.Parse( SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "saved_sub_experation", string.Empty, true ) );
			}
			catch
			{
			}

			platformStatsLink.record.SubscriptionReceiptCode = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "saved_sub_receipt", string.Empty, true );
		}
		else
		{
			accountLink = new DbRecordLink<DbUserAccount>();
			platformStatsLink = new DbRecordLink<DbUserPlatformStats>();
		}
	}
	
	/// <summary>
	/// clear drops the links, avatar and credentials first, so the guest defaults below are
	/// written. Without it, the loaded profile is written, or the defaults when none is loaded.
	/// </summary>
	public void SaveProfile( bool clear = false )
	{
		if ( clear )
		{
			accountLink = new DbRecordLink<DbUserAccount>();
			platformStatsLink = new DbRecordLink<DbUserPlatformStats>();
			
			_loadedAvatar = null;
			ClearCredentials();
		}
	
		if ( IsProfileLoaded )
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_login_id", accountLink.record.Id );
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_platform_stats_id", platformStatsLink.record.Id );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_profile_login_auth", accountLink.record.Auth );
			SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.System, "saved_profile_xp", accountLink.record.Xp );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_profile_username", accountLink.record.Username );
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_coins", (int)platformStatsLink.record.Coins );
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_level", (int)accountLink.record.Level );
			
			if ( platformStatsLink.record.SubscriptionExpiration != null )
			{
				// Written with ToString and read back with DateTime.Parse in LoadProfile, both in
				// the current culture.
				SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_sub_experation", platformStatsLink.record.SubscriptionExpiration.Date.ToString() );				
			} 
			else
			{
				SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_sub_experation", string.Empty );
			}

			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_sub_receipt", platformStatsLink.record.SubscriptionReceiptCode );
		}
		else
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_login_id", -1 );
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_platform_stats_id", -1 );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_profile_login_auth", string.Empty );
			SubSystem<DataStoreMgr>.Instance.SetFloat( DataStoreType.System, "saved_profile_xp", 0.0f );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_profile_username", "Guest" );
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_coins", 0 );
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "saved_profile_level", 0 );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_sub_experation", string.Empty );
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "saved_sub_receipt", string.Empty );
		}
	}

	/// <summary>
	/// Called when the logout request succeeds; resets the session state and
	/// destroys the friend components created.
	/// </summary>
	protected void OnLogoutSucceeded(bool overrideWarning)
	{
		// Resets session state after a logout; the profile itself was already cleared by
		// LogoutWebRequest.
		PreferredDifficulty = Song.Difficulty.Easy;

		ValidDeviceAssociation = false;

		SubSystem<AnalyticsMgr>.Instance.ClearUserId();
		Friend[] the_friends = friends.ToArray();
		foreach ( Friend curFriend in the_friends )
		{
			Destroy( curFriend );
		}
		SubSystem<SocialMgr>.Instance.FacebookLogout();
		SubSystem<SocialMgr>.Instance.TwitterLogout();
		friends.Clear();
		
		AcceptedGuestStatus = false;
		
		// Cleared so the subscription is worked out again for whoever logs in next.
		_bValidSubscription = null;
		
		if ( OnLogout != null )
		{
			OnLogout();
		}
	}
	
	/// <summary>
	/// The friends of the loaded account.
	/// </summary>
	public List<Friend> Friends
	{
		get
		{
			return friends;
		}
	}
	
	/// <summary>
	/// True if the user has any friends.
	/// </summary>
	public bool HasFriends
	{
		get
		{
			if ( friends != null )
			{
				return friends.Count > 0;
			}
			
			return false;
		}
	}
	
	/// <summary>
	/// Call to update our local friends list from the friend relations of the account record.
	/// </summary>
	public void RefreshFriends()
	{
		// Without a loaded profile nothing changes, and FriendsRefreshPending stays as it was.
		if ( !IsProfileLoaded )
		{
			return;
		}
		
		// Existing Friend components are matched by player id and reused, and new ids get a child
		// object. Any left unmatched are destroyed. The list order follows the account's friend
		// relations.
		List<Friend> friendCopy = new List<Friend>( friends );
		friends.Clear();
  		
		foreach( DbRecordLink<DbFriendRelation> curList in accountLink.record.Friends )
		{
			int friendUserId = curList.record.FriendUserId;
			
			Friend requestedFriend = friendCopy.Find( delegate( Friend find_friend ) { return( find_friend.FriendPlayerId == friendUserId ) ;} );
			if ( requestedFriend != null )
			{
				friends.Add( requestedFriend );
				friendCopy.Remove( requestedFriend );
			}
			else
			{
				// Named after the id, e.g. Friend(42).
				GameObject instanceFriend = new GameObject("Friend(" + friendUserId + ")" );
                instanceFriend.transform.parent = gameObject.transform;
                instanceFriend.AddComponent<Friend>();
    	        Friend createFriend = instanceFriend.GetComponent<Friend>();
                
                createFriend.Init( friendUserId );
                
                friends.Add( createFriend );
			}
		}		
		
		foreach ( Friend curUnmatchedFriend in friendCopy )
		{
			Destroy( curUnmatchedFriend );
		}
		
		friendsNeedRefresh = false;
	}

	/// <summary>
	/// Returns true until the friends have been refreshed.
	/// </summary>
	public bool FriendsRefreshPending
	{
		get
		{
			return friendsNeedRefresh;
		}
	}

	/// <summary>
	/// Returns the country code of the loaded account.
	/// </summary>
	public Country.Code CountryCode
	{
		get
		{
			if ( IsProfileLoaded )
			{
				return Country.LookUpCountryCode( accountLink.record.Flag );
			}		
		
			return Country.Code.WD;
		}
	}
	
	/// <summary>
	/// The note limit the user plays with.
	/// </summary>
	public uint NoteLimiter
	{
		get
		{
			// Defaults to the LimitNotes of the gameplay space when nothing is stored.
			return (uint)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "note_limiter", SubSystem<GameplayMgr>.Instance.GamePlayspace.LimitNotes, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "note_limiter", (int)value );
		}
	}
	
	/// <summary>
	/// Indicates if the song announcer is enabled.
	/// </summary>
	public bool AnnouncerEnabled
	{
		get
		{
			// Defaults to enabled; any positive stored value reads as true.
			return ( 0 < SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "announcer_enabled", 1, true ) );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "announcer_enabled", value ? 1 : 0 );
		}
	}

	/// <summary>
	/// The title of the note skin the user selected.
	/// </summary>
	public string NoteSkin
	{
		get
		{
			return SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.User, "note_skin" );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.User, "note_skin", value );
		}
	}
	
	/// <summary>
	/// The last chosen sorting method used for the library.
	/// </summary>
	public Song.SortMethod SongSort
	{
		get
		{
			return (Song.SortMethod)SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, "song_sort", (int)Song.SortMethod.BPM, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, "song_sort", (int)value );
		}
	}
	
	/// <summary>
	/// Returns the note prefab whose skin preview title matches the selected note skin,
	/// or the default note prefab.
	/// </summary>
	public GameObject SelectedNotePrefab
	{
		get
		{
			// Returns the first note skin whose preview title matches. Prefabs without a Note or a
			// NoteSkinPreview are skipped.
			string findNoteTitle = NoteSkin;
			if ( !string.IsNullOrEmpty( findNoteTitle ) )
			{
				GameplayMgr gamePlaySpaceSource = SubSystem<GameplayMgr>.Instance;
			
				foreach ( GameObject preSetChart in gamePlaySpaceSource.NoteSkins )
				{
					Note noteComponent = preSetChart.GetComponent<Note>();
					if ( noteComponent == null )
					{
						continue;	
					}
					
					if ( noteComponent.SkinPreview != null )
					{
						NoteSkinPreview curChartImage = noteComponent.SkinPreview.GetComponent<NoteSkinPreview>();
						if ( curChartImage != null )
						{
							if ( curChartImage.Title == NoteSkin )
							{
								return noteComponent.gameObject;
							}
						}
					}
				}
			}
			
			// An empty selection or no match falls back to the default note prefab.
			return SubSystem<GameplayMgr>.Instance.NotePrefab;
		}
	}
	
	/// <summary>
	/// Password supplied by the user for the next login request.
	/// </summary>
	public string Password
	{
		get
		{
			return loginPassword;
		}
	}

	/// <summary>
	/// Email supplied by the user for the next login request.
	/// </summary>
	public string Email
	{
		get
		{
			return loginEmail;
		}
	}

	/// <summary>
	/// True if our device has been associated with the account.
	/// </summary>
	public bool ValidDeviceAssociation
	{
		get
		{
			return _bAttemptedDeviceAssociation;
		}
		set
		{
			_bAttemptedDeviceAssociation = value;
		}
	}
	bool _bAttemptedDeviceAssociation = false;
	
	/// <summary>
	/// Associates the credentials used by the next login request.
	/// </summary>
	public void SetCredentials( string login, string code )
	{
		// Kept in memory only; LoginWebRequest reads them through Email and Password.
		loginEmail = login;
		loginPassword = code;
	}

	/// <summary>
	/// Clears the current credentials from the manager.
	/// </summary>
	public void ClearCredentials()
	{
		loginEmail = string.Empty;
		loginPassword = string.Empty;
	}
	
	/// <summary>
	/// Posts the rich presence status to the server whenever it changed.
	/// </summary>
	IEnumerator CheckRichPresenceStatus()
	{
		// Checks once a second and skips while RichPresenceRequest.httpRequest is set. After a
		// post it waits 10 seconds, so several status changes within that time go out as one post
		// with the latest status.
		while( true ) 
		{
			if ( !RichPresenceRequest.httpRequest && statusDirty )
			{
				RichPresenceRequest.Execute( eventDirty );
				// Both flags are cleared after Execute, so a change made during the wait is posted
				// on a later pass.
				statusDirty = false;
				eventDirty = false;
				
				// Don't post again for 10 seconds...
				yield return new WaitForSeconds(10.0f);
			}
			else
			{
				yield return new WaitForSeconds(1.0f);
			}
		}
	}

	/// <summary>
	/// Legal text of the last EULA received from the server.
	/// </summary>
	public string EulaText
	{
		get
		{
			return eulaText;
		}
	}

	/// <summary>
	/// Id of the last EULA received from the server.
	/// </summary>
	public int EulaId
	{
		get
		{
			return eulaId;
		}
	}

	/// <summary>
	/// Legal text of the last terms of service received from the server.
	/// </summary>
	public string TosText
	{
		get
		{
			return tosText;
		}
	}

	/// <summary>
	/// Id of the last terms of service received from the server.
	/// </summary>
	public int TosId
	{
		get
		{
			return tosId;
		}
	}
	
	/// <summary>
	/// Last known server date and time, as stored on the device.
	/// </summary>
	public DateTime LastKnownServerTime
	{
		get
		{
			// A missing value reads as DateTime.MinValue, which SubscriptionDaysRemaining treats
			// as unknown. Stored and parsed in the current culture.
			string lastKnownTime = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "last_known_server_time", DateTime.MinValue.ToString(), true );
			return System.Convert.ToDateTime( lastKnownTime );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetString( DataStoreType.System, "last_known_server_time", value.ToString() );
		}
	}

	/// <summary>
	/// Last known count of subscription days remaining, stored per subscription receipt.
	/// </summary>
	public int SubscriptionDaysRemainingCached
	{
		get
		{
			if ( IsProfileLoaded && !IsGuest )
			{
				string sub_key = platformStatsLink.record.SubscriptionReceiptCode;
				if ( sub_key != null )
				{
					// One count per receipt, stored under last_known_subscription_days_remaning_
					// followed by the receipt code. Keep the key spelling, or stored counts are
					// lost. Defaults to int.MaxValue.
					return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.User, string.Concat( "last_known_subscription_days_remaning_", sub_key ), int.MaxValue, true );
				}
			}
		
			return int.MaxValue;
		}
		set
		{
			if ( IsProfileLoaded && !IsGuest )
			{
				string sub_key = platformStatsLink.record.SubscriptionReceiptCode;
				if ( sub_key != null )
				{
					SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.User, string.Concat( "last_known_subscription_days_remaning_", sub_key ), value );				
				}
			}
		}
	}

	/// <summary>
	/// Server time as reported by the last profile sync.
	/// </summary>
	public DateTime ServerTime
	{
		get
		{
			return lastKnownServerTime;
		}
		set
		{
			// The setter also clears the cached subscription result and stores the time as
			// LastKnownServerTime.
			lastKnownServerTime = value;
			_bValidSubscription = null;
			
			LastKnownServerTime = lastKnownServerTime;
		}
	}

	protected int GlobalTotalRanked
	{
		get
		{
			// Defaults to 1 when no total has been stored.
			return SubSystem<DataStoreMgr>.Instance.GetInt( DataStoreType.System, "global_total_ranked", 1, true );
		}
		set
		{
			SubSystem<DataStoreMgr>.Instance.SetInt( DataStoreType.System, "global_total_ranked", value );
		}		
	}
}
