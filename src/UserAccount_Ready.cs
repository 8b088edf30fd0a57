/*
 * Runs the account panel while it is ready. Init builds the labels and buttons once: labels get
 * text delegates, and most buttons play a sound, log an analytics event and pass the action to
 * AccountSettings or Marketplace. EnterState copies guest status, name and country from
 * UserAccountMgr and adds login and logout handlers, which ExitState removes. Each Update either
 * moves to UserAccount_Pending or recopies profile values, and for non-guests it may start a
 * friend sync that a coroutine holds off for more than ten seconds. The friend lists and group
 * labels filter UserAccountMgr.Friends by flags each time they are read.
 */
using System;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Ready state of the account panel. Labels and buttons read cached fields, and Update
/// recopies those fields from UserAccountMgr on each update.
/// </summary>
public class UserAccount_Ready : State<UserAccount_Ready>
{
    public Label2 LblName;
    public Label2 LblLevel;
    public Label2 LblXp;
    public Label2 LblCoins;

 
    public Label2 LblActiveFriends;

    public Label2 LblMenuRank;
    public Label2 LblMenuCoins;
    public Label2 LblMenuAccess;

    public Label2 LblFriendsTitle;

    public Label2 LblGuestNotice;

    public Btn BtnAccount;
    public Btn BtnCoins;
    public Btn BtnFriendsOnline;

    public Btn BtnChangeFlag;
    public Btn BtnChangeAvatar;
    public Btn BtnAddFriend;
    public Btn BtnMarketplace;
    public Btn BtnLogout;
    
    public Btn BtnExistingAccount;
    public Btn BtnNewAccount;
    public Btn BtnOfflineMode;
    public Btn BtnDeviceUnassociated;

    public ItemList<Friend, LstFriendItm> LstFriends;
    public ItemList<Friend, LstFriendItm> LstIncoming;
    public ItemList<Friend, LstFriendItm> LstOutgoing;
    public ItemList<Friend, LstFriendItm> LstBlocked;

    public Label2 LblUsernameHeader;
    public Label2 LblFriendsGroup;
    public Label2 LblIncomingGroup;
    public Label2 LblOutgoingGroup;
    public Label2 LblBlockedGroup;

    public float XpProgress = 0.0f;


	/// <summary>
	/// Update copies this from mgr.Experience, and copies xpFloor and xpCeil from LevelFactor and
	/// NextLevelFactor, so the XP label shows progress within the current level and not the total.
	/// </summary>
	private float curXp;
	private float xpFloor;
	private float xpCeil;
    private float lvl;
    private uint coins;
	private Country.Code countryCode;
	
	private string name = string.Empty;
	/// <summary>
	/// Starts true so the level and XP labels stay blank until EnterState reads IsGuest.
	/// Update never updates this flag, so it changes only when the state is entered again.
	/// </summary>
	private bool guestAccount = true;

    /// <summary>
    /// True from the start of a friend sync until P_RefreshFriendsList ends, so Update cannot start
    /// a second sync while one is running.
    /// </summary>
    private bool isUpdating = false;
    /// <summary>
    /// A separate copy of Friends taken when a sync starts, so the coroutine's foreach does not
    /// loop over the manager's own list.
    /// </summary>
    protected List<Friend> friendsSnapshot = new List<Friend>();
    /// <summary>
    /// Starts at DateTime.MinValue, so the first Update of a non-guest with no pending status
    /// starts a sync at once.
    /// </summary>
    protected DateTime lastSyncTime = DateTime.MinValue;

    public Country.Code CountryCode { get { return countryCode; } }

    /// <summary>
    /// Runs on any login or logout while the state is active and clears the tutorial flag that
    /// BtnAccount toggles.
    /// </summary>
    private void Event_ClearInitiatedLogin()
    {
        SubSystem<UserAccountMgr>.Instance.IsTutorialRequired = false;
    }

	/// <summary>
	/// Guest status is read only here. Name and country are read here as well, so they show before
	/// the first Update recopies them.
	/// </summary>
	public override void EnterState (StateBase priorState)
	{
        base.EnterState(priorState);

        // (re)populate properties
        UserAccountMgr mgr = SubSystem<UserAccountMgr>.Instance;
        this.guestAccount = mgr.IsGuest;
        this.name = mgr.Username;
        this.countryCode = mgr.CountryCode;

        // Each entry adds one handler. This stays balanced only while every EnterState is followed
        // by the matching ExitState, because a second entry without an exit would add the handler
        // twice.
        SubSystem<UserAccountMgr>.Instance.OnLogin += this.Event_ClearInitiatedLogin;
        SubSystem<UserAccountMgr>.Instance.OnLogout += this.Event_ClearInitiatedLogin;

    }

    /// <summary>
    /// Removes the handlers added in EnterState and also clears IsTutorialRequired, so the flag is
    /// not left set after the state changes.
    /// </summary>
    public override void ExitState(StateBase nextState)
    {
        SubSystem<UserAccountMgr>.Instance.OnLogin -= this.Event_ClearInitiatedLogin;
        SubSystem<UserAccountMgr>.Instance.OnLogout -= this.Event_ClearInitiatedLogin;
        SubSystem<UserAccountMgr>.Instance.IsTutorialRequired = false;
        base.ExitState(nextState);
    }

	public override void Init (StateMachine sm)
	{
		base.Init (sm);

		this.LblName = new Label2 (delegate {
			return this.name;
		});
		
		// Shows lvl through float.ToString in the {1} slot of the localized text, and shows an
		// empty string for guests.
		this.LblLevel = new Label2 (delegate {
            if(this.guestAccount)
                return string.Empty;

			return Localize.GetText("LEVEL_STATUS").Replace("{1}", this.lvl.ToString());
		});

	
		LblXp = new Label2(delegate{
            if (this.guestAccount)
                return string.Empty;

			// Example: curXp 150, xpFloor 100, xpCeil 200 gives (50 / 100) * 100, shown as
			// "50.00". An xpCeil not above xpFloor shows "100.00".
			float progress = (this.xpCeil > this.xpFloor) ? (((this.curXp - this.xpFloor) / (this.xpCeil - this.xpFloor)) * 100.0f) : 100.0f;
			return Localize.GetText("XP_LBL").Replace("{1}", progress.ToString("0.00"));
		});

		this.LblCoins = new Label2 (delegate {
			return Localize.GetText("COINS_STATUS").Replace("{1}", this.coins.ToString());
		});

		this.LblActiveFriends = new Label2(GetMenuCoins);

		// side menu status
		this.LblMenuRank = new Label2 (delegate {

            // Offline mode wins first. When online, a rank above zero goes through
            // StringHelper.Ordinal; a rank of zero or less shows the localized "--" text.
            string rankstr = (SubSystem<ConnectionMgr>.Instance.CanConnect == true) ? 
                (SubSystem<UserAccountMgr>.Instance.GlobalRank > 0) ? StringHelper.Ordinal(SubSystem<UserAccountMgr>.Instance.GlobalRank) : Localize.GetText ("--") : 
                Localize.GetText ("RANKING_OFFLINE_MODE");


			return Localize.GetText ("MENU_GLOBAL_RANK_STATUS").Replace ("{1}", rankstr);
		});


		this.LblMenuCoins = new Label2 (delegate() {
			return Localize.GetText ("MENU_COINS_STATUS").Replace ("{1}", this.coins.ToString ());
		});

            this.LblMenuAccess = new Label2(delegate() {

            UserAccountMgr mgr = SubSystem<UserAccountMgr>.Instance;

            // Goes through the checks in order: no receipt shows the remove-ads text, a valid hash
            // shows the days left, and anything else counts as invalid.
            if (mgr.HasSubscriptionReceipt == false)
                return Localize.GetText("MARKETPLACE_REMOVE_ADS");

            if (mgr.IsSubscriptionHashValid == true)
            {
                int exp = mgr.SubscriptionDaysRemaining;
                // Example: 5 days left puts "5" into {2} of the days text, and that text fills {1}
                // of the valid text. Values 0 and 1 use the day-or-less text, and negative values
                // count as expired.
                if (exp < 0)
                    return Localize.GetText("SUBSCRIPTION_STATUS_EXPIRED");

                string valid = Localize.GetText("SUBSCRIPTION_STATUS_VALID");
                if (exp <= 1)
                    return valid.Replace("{1}", Localize.GetText("SUBSCRIPTION_EXPERIATION_STATS_DAY_OR_LESS"));

                return valid.Replace("{1}", Localize.GetText("SUBSCRIPTION_EXPERIATION_STATS_DAYS").Replace("{2}", exp.ToString()));
            }

            return Localize.GetText("SUBSCRIPTION_STATUS_INVALID");
        });

		this.LblFriendsTitle = new Label2(() => Localize.GetText("FRIENDS_LIST_LBL"));

		this.BtnAccount = new Btn (new Label2 (() => "UserAccount"), delegate {
			// The event label follows the flag's value before the toggle: Close is logged when the
			// flag is already set, and Open when it is not.
			if (SubSystem<UserAccountMgr>.Instance.IsTutorialRequired)
			{
				SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder ()
				                                      .SetEventCategory ("UserAccount")
				                                      .SetEventAction ("AccountPanel")
				                                      .SetEventLabel ("Close"));
			}
			else
			{
				SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder ()
				                                      .SetEventCategory ("UserAccount")
				                                      .SetEventAction ("AccountPanel")
				                                      .SetEventLabel ("Open"));
			}

			// Inverts the shared flag on every press. Event_ClearInitiatedLogin and ExitState also
			// reset it to false.
			SubSystem<UserAccountMgr>.Instance.IsTutorialRequired = !SubSystem<UserAccountMgr>.Instance.IsTutorialRequired;
			
		});
		
		this.BtnCoins = new Btn (new Label2 (() => "Coins"), delegate {
			SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder ()
			                                  .SetEventCategory ("UserAccount")
			                                  .SetEventAction ("OpenMarktplace")
			                                  .SetEventLabel ("AccountBar"));

            SubSystem<AudioMgr>.Instance.SFX.GenericButtonPress.Play ();
			// Passes Game.StringHolder.Text to the marketplace request, as BtnMarketplace does
			// below. Only the analytics label tells the two entry points apart.
			Marketplace.Instance.RequestOpenMarketplace (Game.StringHolder.Text);
		});
		
		this.BtnFriendsOnline = new Btn (new Label2 (() => "Friends"), delegate {
			
		});
		
		this.BtnChangeFlag = new Btn (new Label2 (() => Localize.GetText ("CHANGE_FLAG_BTN")), delegate {
			SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
			
			SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder ()
			                                      .SetEventCategory ("UserAccount")
			                                      .SetEventAction ("ChangeFlag"));
			
			AccountSettings.Instance.RequestOpenSelectFlag ();
		});

		this.BtnChangeAvatar = new Btn (new Label2 (() => Localize.GetText ("CHANGE_AVATAR_BTN")), delegate {	
			SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
			
			SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder ()
			                                      .SetEventCategory ("UserAccount")
			                                      .SetEventAction ("ChangeAvatar"));
			
			AccountSettings.Instance.RequestChangeAvatar ();
		});

		this.BtnAddFriend = new Btn(new Label2(() => Localize.GetText("ADD_FRIEND_BTN")), delegate {
			SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();

			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("UserAccount")
			                         .SetEventAction("AddFriend"));
			
			bool found = AccountSettings.Instance.RequestAddFriend();
		});
		
		this.BtnLogout = new Btn(new Label2(() => Localize.GetText("LOGOUT_BTN")), delegate {
			SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
			
			SubSystem<AnalyticsMgr>.Instance.LogEvent (new EventHitBuilder ()
			                                      .SetEventCategory ("UserAccount")
			                                      .SetEventAction ("Logout"));
			
			bool triggered = AccountSettings.Instance.RequestLogout();
		});

        this.BtnMarketplace = new Btn(new Label2(() => Localize.GetText("MARKETPLACE_BTN")), delegate {
                SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play ();
            SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
                                  .SetEventCategory("UserAccount")
                                  .SetEventAction("OpenMarktplace")
                                  .SetEventLabel("AccountPanel"));

            bool triggered = Marketplace.Instance.RequestOpenMarketplace(Game.StringHolder.Text);
        });
	

		this.LblGuestNotice = new Label2(() => Localize.GetText("GUEST_ACCOUNT_NOTICE_MSG"));
		// guest prompt actions
		
		this.BtnExistingAccount = new Btn(new Label2(() => Localize.GetText("EXISTING_ACCOUNT_BTN")), delegate {
			SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
			
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("UserAccount")
			                         .SetEventAction("Login"));
			
			bool triggered = AccountSettings.Instance.RequestLoginExistingAccount();
		});
		
		this.BtnNewAccount = new Btn(new Label2(() => Localize.GetText("NEW_ACCOUNT_BTN")), delegate {
			SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
			
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("UserAccount")
			                         .SetEventAction("NewAccount"));
			
			AccountSettings.Instance.RequestCreateNewAccount();
		});
		
		this.BtnOfflineMode = new Btn(new Label2(() => Localize.GetText("OFFLINE_MODE_BTN")), delegate {
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
			
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("UserAccount")
			                         .SetEventAction("RequestOfflineModePrompt"));
			
			AccountSettings.Instance.RequestOfflineModePrompt();
		});
		
		this.BtnDeviceUnassociated = new Btn(new Label2(() => Localize.GetText("DEVICE_UNASSOCIATED_BTN")), delegate {
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
			
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("UserAccount")
			                         .SetEventAction("RequestDeviceUnassociatedPrompt"));
			
			bool triggered = AccountSettings.Instance.RequestDeviceUnassociatedPrompt();
		});

        // refreshing states...
        SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestStarted += this.Event_LoginRequestStarted;
        // These two handlers are added once here and not in EnterState, so ExitState does not
        // remove them. The start of any login or logout request sends the machine to
        // UserAccount_Pending.
        SubSystem<UserAccountMgr>.Instance.LogoutRequest.OnRequestStarted += this.Event_LogoutRequestStarted;

        //
        //  friend list obj
        //
        
        this.LstFriends = new ItemList<Friend, LstFriendItm>(() => GetPopulatedFriends(), null);
        // Each list gets a delegate that runs a fresh filter of UserAccountMgr.Friends, so no
        // friend list is cached here.
        this.LstIncoming = new ItemList<Friend, LstFriendItm>(() => GetIncomingFriends(), null);
        this.LstOutgoing = new ItemList<Friend, LstFriendItm>(() => GetOutgoingFriends(), null);
        this.LstBlocked = new ItemList<Friend, LstFriendItm>(() => GetBlockedFriends(), null);
        
        this.LblFriendsGroup = new Label2(GetOnlineFriendsGroupLabel);
        this.LblIncomingGroup = new Label2(GetIncomingFriendsLabel);
        this.LblOutgoingGroup = new Label2(GetOutgoingFriendsLabel);
        this.LblBlockedGroup = new Label2(GetBlockedFriendsLabel);

        // Shows how many friends from GetPopulatedFriends have a status other than Offline, as a
        // plain number.
        this.LblActiveFriends = new Label2(GetActiveFriendCount);

        this.LblUsernameHeader = new Label2(() => Localize.GetText("FRIEND_LIST_GROUP_USERNAME_LBL"));
    }



	//
	//	labels
	//

    #region Friend List Labels

    private string GetActiveFriendCount()
    {
        return this.GetPopulatedFriends().Count(a => a.Status != RichPresenceStatus.Offline).ToString();
    }

    private string GetOnlineFriendsGroupLabel()
    {
        List<Friend> f = this.GetPopulatedFriends();
        // Example: 8 accepted friends with 3 not Offline fill {1} with "3" and {2} with "8".
        int active = f.Count(a => a.Status != RichPresenceStatus.Offline);
        int total = f.Count;
        return Localize.GetText("FRIENDS_GROUP_LBL").Replace("{1}", active.ToString()).Replace("{2}", total.ToString());
    }

    private string GetIncomingFriendsLabel()
    {
        List<Friend> f = this.GetIncomingFriends();
        int count = f.Count;
        
        // Only {2} is filled for the incoming, outgoing and blocked labels, so any {1} in their
        // localized text stays as written.
        return Localize.GetText("INCOMING_GROUP_LBL").Replace("{2}", count.ToString());
    }

    private string GetOutgoingFriendsLabel()
    {
        List<Friend> f = this.GetOutgoingFriends();
        int count = f.Count;
        
        return Localize.GetText("OUTGOING_GROUP_LBL").Replace("{2}", count.ToString());
    }
    private string GetBlockedFriendsLabel()
    {
        List<Friend> f = this.GetBlockedFriends();
        int count = f.Count;
        
        return Localize.GetText("BLOCKED_GROUP_LBL").Replace("{2}", count.ToString());
    }



    private List<Friend> GetPopulatedFriends()
    {
        // Accepted friends only: valid, and not blocked, pending in either direction or removed.
        // Each call builds a new list, so the group label and the count label filter the list
        // again on every read.
        return SubSystem<UserAccountMgr>.Instance.Friends.Where(a => a.IsValid && !a.IsBlocked && !a.IsIncoming && !a.IsOutgoing && !a.IsRemoved).ToList();
    }

    private List<Friend> GetIncomingFriends()
    {
        // IsRemoved is not checked here or in the outgoing filter. A friend flagged both incoming
        // and outgoing shows in both lists.
        return SubSystem<UserAccountMgr>.Instance.Friends.Where(a => a.IsValid && !a.IsBlocked && a.IsIncoming).ToList();
    }
    private List<Friend> GetOutgoingFriends()
    {
        return SubSystem<UserAccountMgr>.Instance.Friends.Where(a => a.IsValid && !a.IsBlocked && a.IsOutgoing).ToList();
    }
    private List<Friend> GetBlockedFriends()
    {
        // A blocked friend shows here whatever its incoming or outgoing flags are, because the
        // other three filters all require not blocked.
        return SubSystem<UserAccountMgr>.Instance.Friends.Where(a => a.IsValid && a.IsBlocked && !a.IsRemoved).ToList();
    }

    #endregion

    //
    //	refresh
    //

    protected override void Update()
	{
		// LstOutgoing is refreshed before the pending check, so it still refreshes on an update
		// that leaves for the pending state. The other three lists are not refreshed here.
		base.Update();
        
        this.LstOutgoing.Refresh();

        // Leaves when a status is pending, or when none of the listed menu states is active. The
        // early return skips the profile copy and the friend sync for that update.
        if (SubSystem<UserAccountMgr>.Instance.StatusPending ||
            !(State<MainMenu>.Instance.IsActive ||
              State<SongDetails>.Instance.IsActive || 
              State<SongSelect>.Instance.IsActive ||
              State<Results>.Instance.IsActive ||
              State<ScoreOverview>.Instance.IsActive ||
              State<AwardOverview>.Instance.IsActive ||
              State<Settings>.Instance.IsActive))
        {
            StateMachine.GotoState(State<UserAccount_Pending>.Instance);
            return;
        }
        
        UserAccountMgr mgr = SubSystem<UserAccountMgr>.Instance;
        this.curXp = mgr.Experience;
        this.xpFloor = mgr.LevelFactor;
        this.xpCeil = mgr.NextLevelFactor;
        this.lvl = mgr.Level;
        this.coins = mgr.Coins;
        this.countryCode = mgr.CountryCode;
        this.name = mgr.Username;
        
        // refresh friends every 10s
        TimeSpan span = DateTime.UtcNow.Subtract(this.lastSyncTime);
        // The sync needs more than 10 seconds since the last sync ended, no sync running, and a
        // non-guest account. Example: if a sync ends at t=100s, the next one can start on the
        // first Update after t=110s.
        if(span.TotalSeconds > 10.0 && isUpdating == false && this.guestAccount == false)
        {
            // The profile sync request and the friend refresh are started before the snapshot is
            // taken. The snapshot holds whatever Friends contains at that moment.
            mgr.SyncProfileRequest.Execute();
            mgr.RefreshFriends();
            
            friendsSnapshot = new List<Friend>(SubSystem<UserAccountMgr>.Instance.Friends);
            this.isUpdating = true;
            
            StartCoroutine(P_RefreshFriendsList());
        }
    }



    #region Async

    private IEnumerator P_RefreshFriendsList()
    {
        // Waits one frame for each friend in the snapshot and does nothing else with them. For
        // example, 12 friends delay the end of the sync by 12 frames.
        foreach (Friend f in this.friendsSnapshot)
        {
            yield return null;
        }
        
        // done
        this.lastSyncTime = DateTime.UtcNow;
        // Setting lastSyncTime here, not at the start, makes the ten-second gap count from the end
        // of the coroutine.
        this.isUpdating = false;
    }

    #endregion



    //
    // Initiated Login
    // 

    private void Event_LoginRequestStarted(bool requestIsAsync)
    {
        // Both request-start handlers leave for the pending state no matter what requestIsAsync
        // is.
        StateMachine.GotoState(State<UserAccount_Pending>.Instance);
    }
    private void Event_LogoutRequestStarted(bool requestIsAsync)
    {
        StateMachine.GotoState(State<UserAccount_Pending>.Instance);
    }

    private string GetMenuCoins()
    {
        return 0.ToString();
    }
}
