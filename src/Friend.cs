using UnityEngine;

/// <summary>
/// A friend of the logged-in user: UserAccountMgr keeps one on a child object for each friend relation
/// of the account.
/// </summary>
public class Friend : MonoBehaviour
{
	/// <summary>
	/// The user id of the friend.
	/// </summary>
	public int FriendPlayerId { get; protected set; }

	/// <summary>
	/// The friend's name on Facebook, when the friend is one of the user's Facebook friends.
	/// </summary>
	public string FacebookRealName { get; set; }

	/// <summary>
	/// True while a request about this friend is on its way to the server.
	/// </summary>
	public bool changeRequest { get; protected set; }

	/// <summary>
	/// The friend's presence. The server reports no presence of friends, so it stays Offline.
	/// </summary>
	public RichPresenceStatus Status { get; protected set; }

	FriendRelationWebRequest m_ChangeRequest;

	public void Init(int friendUserId)
	{
		FriendPlayerId = friendUserId;
		FacebookRealName = string.Empty;
	}

	/// <summary>
	/// The relation from the logged-in user to this friend, among the account's friend links (a relation the
	/// server no longer sends is not one), or null if the account has none.
	/// </summary>
	public DbFriendRelation Relation
	{
		get
		{
			DbUserAccount account = DbRecord<DbUserAccount>.Table != null ? DbRecord<DbUserAccount>.Table.FindRecord(SubSystem<UserAccountMgr>.Instance.UserId) : null;
			DbRecordLink<DbFriendRelation> link = account != null ? account.Friends.Find(delegate(DbRecordLink<DbFriendRelation> l) { return l.record != null && l.record.FriendUserId == FriendPlayerId; }) : null;
			return link != null ? link.record : null;
		}
	}

	/// <summary>
	/// The friend's own account record, or null if the server has not sent it.
	/// </summary>
	public DbUserAccount Social
	{
		get { return DbRecord<DbUserAccount>.Table != null ? DbRecord<DbUserAccount>.Table.FindRecord(FriendPlayerId) : null; }
	}

	public string Username
	{
		get { return Social != null ? Social.Username : string.Empty; }
	}

	public bool IsValid
	{
		get { return Relation != null; }
	}

	public bool IsBlocked
	{
		get { return IsValid && Relation.Blocked; }
	}

	/// <summary>
	/// The friend asked to be friends and the user has not accepted yet.
	/// </summary>
	public bool IsIncoming
	{
		get { return IsValid && Relation.AcceptPending; }
	}

	/// <summary>
	/// The user asked to be friends and the friend has not accepted yet.
	/// </summary>
	public bool IsOutgoing
	{
		get { return IsValid && Relation.RequestPending; }
	}

	public bool IsRemoved
	{
		get { return IsValid && Relation.deleted; }
	}

	public bool IsPending
	{
		get { return changeRequest; }
	}

	/// <summary>
	/// An incoming request waits for the user's answer.
	/// </summary>
	public bool hasChanged
	{
		get { return IsIncoming; }
	}

	public string facebookId
	{
		get { return Social != null ? Social.FacebookUserId : string.Empty; }
	}

	/// <summary>
	/// The friend has linked a Facebook account.
	/// </summary>
	public bool FacebookAccount
	{
		get { return !string.IsNullOrEmpty(facebookId); }
	}

	/// <summary>
	/// A real name can be shown: the friend's Facebook account is known.
	/// </summary>
	public bool hasRealName
	{
		get { return FacebookAccount; }
	}

	/// <summary>
	/// Accepts the friend by asking the server to add them (add_friend), then syncs the profile.
	/// False when a request is already on its way or the friend's name is not known.
	/// </summary>
	public bool Accept()
	{
		if (changeRequest || string.IsNullOrEmpty(Username))
		{
			return false;
		}
		changeRequest = true;
		AddFriendWebRequest request = SubSystem<UserAccountMgr>.Instance.AddFriendRequest;
		request.OnRequestSucceeded += OnAcceptSucceeded;
		request.OnRequestFailed += OnAcceptFailed;
		request.Execute(Username);
		return true;
	}

	/// <summary>
	/// Blocks the friend (block_friend), then syncs the profile. False when a request is already on its way.
	/// </summary>
	public bool Block()
	{
		return Change("block_friend");
	}

	/// <summary>
	/// Unblocks the friend (unblock_friend), then syncs the profile. False when a request is already on its way.
	/// </summary>
	public bool Unblock()
	{
		return Change("unblock_friend");
	}

	/// <summary>
	/// Removes the friend, cancels the outgoing request or ignores the incoming one (remove_friend), then
	/// syncs the profile. False when a request is already on its way.
	/// </summary>
	public bool Remove()
	{
		return Change("remove_friend");
	}

	bool Change(string action)
	{
		if (changeRequest || string.IsNullOrEmpty(Username))
		{
			return false;
		}
		changeRequest = true;
		if (m_ChangeRequest == null)
		{
			m_ChangeRequest = new FriendRelationWebRequest();
			m_ChangeRequest.Init(SubSystem<UserAccountMgr>.Instance);
			m_ChangeRequest.OnRequestSucceeded += OnChangeSucceeded;
			m_ChangeRequest.OnRequestFailed += delegate { changeRequest = false; };
		}
		m_ChangeRequest.Execute(action, Username);
		return true;
	}

	void OnChangeSucceeded(bool fromCache)
	{
		changeRequest = false;
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.Execute();
	}

	void OnAcceptSucceeded(bool fromCache)
	{
		EndAccept();
		SubSystem<UserAccountMgr>.Instance.SyncProfileRequest.Execute();
	}

	void OnAcceptFailed(int errorCode, string reasonKey, bool fatal)
	{
		EndAccept();
	}

	void EndAccept()
	{
		changeRequest = false;
		AddFriendWebRequest request = SubSystem<UserAccountMgr>.Instance.AddFriendRequest;
		request.OnRequestSucceeded -= OnAcceptSucceeded;
		request.OnRequestFailed -= OnAcceptFailed;
	}
}
