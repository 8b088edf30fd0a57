/// <summary>
/// Holds one friend relation row: the owning and befriended user ids, a link to the friend's
/// account record, and three flags for a pending request, a pending accept and a block. Each column
/// object is built from a default value, a PascalCase name and a snake_case column name, then
/// registered with the base record in the constructor. Typed properties read and write each
/// column's value. Update copies the relation's state from another instance of the same type once
/// the base record has done its own copy.
/// </summary>
public class DbFriendRelation : DbRecord<DbFriendRelation>
{
	/// <summary>
	/// Starts at -1 until a real user id is assigned, as the other id columns in these records do.
	/// </summary>
	protected DbInt OwnerUserIdColumn = new DbInt(-1, "OwnerUserId", "owner_user_id", true, true, false, false, false);

	protected DbInt FriendUserIdColumn = new DbInt(-1, "FriendUserId", "friend_user_id", true, true, false, false, false);

	/// <summary>
	/// The friend's own account record, when the server nests it, so the friends list can show the name.
	/// </summary>
	protected DbRecordLink<DbUserAccount> FriendUserAccountLink = new DbRecordLink<DbUserAccount>("FriendUserAccount", "friend_user_id");

	/// <summary>
	/// The three flag fields are public, unlike the id columns, so callers can reach the DbBool
	/// object itself as well as the bool through its property.
	/// </summary>
	public DbBool _requestPending = new DbBool(false, "RequestPending", "request_pending", true, true, false);

	public DbBool _acceptPending = new DbBool(false, "AcceptPending", "accept_pending", true, true, false);

	public DbBool _blocked = new DbBool(false, "Blocked", "blocked", true, true, false);

	public DbFriendRelation() : base("FriendRelation", "friend_relation")
	{
		AddValue(OwnerUserIdColumn);
		AddValue(FriendUserIdColumn);
		AddValue(FriendUserAccountLink);
		AddValue(_blocked);
		AddValue(_acceptPending);
		AddValue(_requestPending);
	}

	public int OwnerUserId
	{
		get
		{
			return OwnerUserIdColumn.value;
		}
		set
		{
			OwnerUserIdColumn.value = value;
		}
	}

	public int FriendUserId
	{
		get
		{
			return FriendUserIdColumn.value;
		}
		set
		{
			FriendUserIdColumn.value = value;
		}
	}

	public bool Blocked
	{
		get
		{
			return _blocked.value;
		}
		set
		{
			_blocked.value = value;
		}
	}

	public bool RequestPending
	{
		get
		{
			return _requestPending.value;
		}
		set
		{
			_requestPending.value = value;
		}
	}

	public bool AcceptPending
	{
		get
		{
			return _acceptPending.value;
		}
		set
		{
			_acceptPending.value = value;
		}
	}

	/// <summary>
	/// Runs base.Update first, then copies the two ids and the three flags through their
	/// properties.
	/// </summary>
	public override void Update(DbFriendRelation src)
	{
		base.Update(src);
		OwnerUserId = src.OwnerUserId;
		FriendUserId = src.FriendUserId;
		Blocked = src.Blocked;
		AcceptPending = src.AcceptPending;
		RequestPending = src.RequestPending;
	}
}
