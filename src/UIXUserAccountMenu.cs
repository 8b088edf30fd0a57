
/*
 * Account menu for registered, non-guest users, showing rank, coins and access plus four friend
 * lists: friends, incoming, outgoing and blocked. DelayedInit binds every widget to the
 * account-ready state, with one shared username header for all four lists, and builds a local
 * model for the clear button. Each active frame makes visibility follow the account manager's
 * tutorial-required flag and guest status, then refreshes the lists and labels; an inactive panel
 * only checks whether to open. CustomShow and CustomHide set the rank icon, play popup sounds and
 * toggle the lists. DoShow rebuilds the lists on each show.
 */
using UnityEngine;



public class UIXUserAccountMenu : UIXPanel
{
	public UIXLabel LblMenuRank = null;
	public UIXLabel LblMenuCoins = null;
	public UIXLabel LblMenuAccess = null;

	public UIXLabel LblFriendsTitle = null;
	public UIXLabeledButton BtnAddFriend = null;
	public UIXLabeledButton BtnMarketplace = null;
	public UIXLabeledButton BtnChangeAvatar = null;
	public UIXLabeledButton BtnChangeFlag = null;
	public UIXLabeledButton BtnLogout = null;
	public UIXButton BtnClear = null;
	/// <summary>
	/// Model for BtnClear, created in DelayedInit with an empty label so the button shows no text
	/// and only calls OnClear.
	/// </summary>
	private Btn btn = null;

	public UITable ListTable = null;

	public UIXFriendsListGroup FriendsGroup = null;
	public UIXFriendsListGroup IncomingGroup = null;
	public UIXFriendsListGroup OutgoingGroup = null;
	public UIXFriendsListGroup BlockedGroup = null;

	public UIXLabel LblFriendsGroup = null;
	public UIXLabel LblIncomingGroup = null;
	public UIXLabel LblOutgoingGroup = null;
	public UIXLabel LblBlockedGroup = null;

	public UIXLabel LblFriendsGroupUsernameColumn = null;
	public UIXLabel LblIncomingGroupUsernameColumn = null;
	public UIXLabel LblOutgoingGroupUsernameColumn = null;
	public UIXLabel LblBlockedGroupUsernameColumn = null;

	public UIXList LstFriends = null;
	public UIXList LstIncoming = null;
	public UIXList LstOutgoing = null;
	public UIXList LstBlocked = null;



	public UISprite RankIcon = null;



	private int friendIndex = 0;
	private int incomingIndex = 0;
	private int outgoingIndex = 0;
	private int blockedIndex = 0;



	protected override void DelayedInit()
	{
		base.DelayedInit();

		LblMenuRank.Bind(State<UserAccount_Ready>.Instance.LblMenuRank);
		LblMenuCoins.Bind(State<UserAccount_Ready>.Instance.LblMenuCoins);
		LblMenuAccess.Bind(State<UserAccount_Ready>.Instance.LblMenuAccess);

		LblFriendsTitle.Bind(State<UserAccount_Ready>.Instance.LblFriendsTitle);

		BtnChangeFlag.Bind(State<UserAccount_Ready>.Instance.BtnChangeFlag);
		BtnChangeAvatar.Bind(State<UserAccount_Ready>.Instance.BtnChangeAvatar);
		BtnLogout.Bind(State<UserAccount_Ready>.Instance.BtnLogout);
		BtnAddFriend.Bind(State<UserAccount_Ready>.Instance.BtnAddFriend);
		
		// The marketplace button is optional; all other widgets here must be assigned or binding
		// fails.
		if (BtnMarketplace != null)
		{
			BtnMarketplace.Bind(State<UserAccount_Ready>.Instance.BtnMarketplace);
		}
		
		LstFriends.Bind(State<UserAccount_Ready>.Instance.LstFriends);
		LstIncoming.Bind(State<UserAccount_Ready>.Instance.LstIncoming);
		LstOutgoing.Bind(State<UserAccount_Ready>.Instance.LstOutgoing);
		LstBlocked.Bind(State<UserAccount_Ready>.Instance.LstBlocked);

		LblFriendsGroup.Bind(State<UserAccount_Ready>.Instance.LblFriendsGroup);
		LblIncomingGroup.Bind(State<UserAccount_Ready>.Instance.LblIncomingGroup);
		LblOutgoingGroup.Bind(State<UserAccount_Ready>.Instance.LblOutgoingGroup);
		LblBlockedGroup.Bind(State<UserAccount_Ready>.Instance.LblBlockedGroup);

		// All four username columns bind to the same header label.
		LblFriendsGroupUsernameColumn.Bind(State<UserAccount_Ready>.Instance.LblUsernameHeader);
		LblIncomingGroupUsernameColumn.Bind(State<UserAccount_Ready>.Instance.LblUsernameHeader);
		LblOutgoingGroupUsernameColumn.Bind(State<UserAccount_Ready>.Instance.LblUsernameHeader);
		LblBlockedGroupUsernameColumn.Bind(State<UserAccount_Ready>.Instance.LblUsernameHeader);

		// Binding BtnClear to a locally built model lets the clear action live in this panel
		// rather than in the account-ready state.
		btn = new Btn(new Label2(() => string.Empty), OnClear);
		BtnClear.Bind(btn);
	}

	/// <summary>
	/// ActiveUpdate does not refresh these group titles, so they change only when this is called.
	/// </summary>
	public void RefreshGroupLabels()
	{
		LblFriendsGroup.Refresh();
		LblIncomingGroup.Refresh();
		LblOutgoingGroup.Refresh();
		LblBlockedGroup.Refresh();
	}

	/// <summary>
	/// Clearing the flag does not hide the menu directly; the next ActiveUpdate sees it false and
	/// calls CustomHide.
	/// </summary>
	private void OnClear(Btn btnPressed)
	{
		SubSystem<UserAccountMgr>.Instance.IsTutorialRequired = false;
	}

	/// <summary>
	/// Opens only after the account-ready state is initialised and only for a non-guest account.
	/// </summary>
	private void OnEnterState(StateBase callingState, StateBase priorState)
	{
		UserAccount_Ready stateInstance = State<UserAccount_Ready>.Instance;
		if (stateInstance.isInited)
		{
			if (false == SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				CustomShow();
			}
		}
	}

	/// <summary>
	/// The tutorial flag is cleared before hiding; otherwise the next update, seeing it still set,
	/// would reopen the menu.
	/// </summary>
	private void OnExitState(StateBase callingState, StateBase nextState)
	{
		if (IsVisible)
		{
			SubSystem<UserAccountMgr>.Instance.IsTutorialRequired = false;
			CustomHide();
		}
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();

		// Visibility follows two conditions: shown when the tutorial is required and the user is
		// not a guest, hidden as soon as either fails. A guest with the flag set stays hidden; the
		// guest sign-in popup opens instead.
		if (!IsVisible)
		{
			if (SubSystem<UserAccountMgr>.Instance.IsTutorialRequired && false == SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				CustomShow();
			}
		}
		else
		{
			if (!SubSystem<UserAccountMgr>.Instance.IsTutorialRequired || SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				CustomHide();
			}
		}

		LstFriends.RefreshList();
		LstIncoming.RefreshList();
		LstOutgoing.RefreshList();
		LstBlocked.RefreshList();

		LblMenuCoins.Refresh();
		LblMenuRank.Refresh();
		LblMenuAccess.Refresh();
	}

	/// <summary>
	/// While inactive the flag can only open the menu; hiding is left to ActiveUpdate.
	/// </summary>
	protected override void InactiveUpdate()
	{
		base.InactiveUpdate();

		if (SubSystem<UserAccountMgr>.Instance.IsTutorialRequired)
		{
			if (false == SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				CustomShow();
			}
		}
	}

	/// <summary>
	/// Lists are rebuilt on every show, so entries changed while hidden are laid out again.
	/// </summary>
	protected override void DoShow()
	{
		base.DoShow();

		LstFriends.Rebuild();
		LstIncoming.Rebuild();
		LstOutgoing.Rebuild();
		LstBlocked.Rebuild();
	}

	private void CustomShow()
	{
		// The rank icon is set before Show so the menu opens with the current tier.
		RankIcon.spriteName = SubSystem<UserAccountMgr>.Instance.GlobalRankTierName;

		Show();
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();

		LstFriends.Show();
		LstIncoming.Show();
		LstOutgoing.Show();
		LstBlocked.Show();
	}

	private void CustomHide()
	{
		Hide();
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();

		LstFriends.Hide();
		LstIncoming.Hide();
		LstOutgoing.Hide();
		LstBlocked.Hide();
	}
}
