/// <summary>
/// Holds one user account. It stores a username, an auth string, a status, experience as a float
/// and level as a uint, and a flag string. It also has social ids with auto-friend and auto-share
/// switches, unlock flags, a rich presence privacy setting, and child links to the user's
/// DbFriendRelation rows keyed by owner_user_id. The constructor registers all fifteen values with
/// the base record. Properties cast status and privacy between int and their enums, and Update
/// brings the whole account in line with another instance.
/// </summary>
public class DbUserAccount : DbRecord<DbUserAccount>
{
	/// <summary>
	/// The username column has a flag pattern of its own here (false, true, true, false). Like
	/// LocationName in DbMachineAccount, its first flag is false.
	/// </summary>
	protected DbChar32 UsernameColumn = new DbChar32(string.Empty, "Username", "username", false, true, true, false);

	protected DbString AuthColumn = new DbString(string.Empty, "Auth", "auth", true, true, false);

	protected DbInt StatusColumn = new DbInt(0, "Status", "status", true, true, false, false, false);

	protected DbFloat XpColumn = new DbFloat(0f, "Xp", "xp", true, true, false, false, false);

	protected DbUint LevelColumn = new DbUint(0u, "Level", "level", true, true, false, false, false);

	protected DbString FlagColumn = new DbString(string.Empty, "Flag", "flag", true, true, false);

	/// <summary>
	/// Child DbFriendRelation links whose owner_user_id matches this account. Each relation's
	/// FriendUserAccountLink in turn points back to a DbUserAccount.
	/// </summary>
	protected DbChildRecordLinks<DbFriendRelation> FriendsLinks = new DbChildRecordLinks<DbFriendRelation>("Friends", "Friend", "owner_user_id");

	protected DbUint UnlockFlagsColumn = new DbUint(0u, "UnlockFlags", "unlock_flags", true, true, false, false, false);

	protected DbString FacebookUserIdColumn = new DbString(string.Empty, "FacebookUserId", "facebook_user_id", true, true, false);

	protected DbBool FacebookAutoFriendColumn = new DbBool(false, "FacebookAutoFriend", "facebook_auto_friend", true, true, false);

	protected DbBool FacebookAutoShareColumn = new DbBool(false, "FacebookAutoShare", "facebook_auto_share", true, true, false);

	/// <summary>
	/// The Twitter columns have no properties in this class; Update reads and writes them directly.
	/// </summary>
	protected DbString TwitterUserIdColumn = new DbString(string.Empty, "TwitterUserId", "twitter_user_id", true, true, false);

	protected DbBool TwitterAutoFriendColumn = new DbBool(false, "TwitterAutoFriend", "twitter_auto_friend", true, true, false);

	protected DbBool TwitterAutoShareColumn = new DbBool(false, "TwitterAutoShare", "twitter_auto_share", true, true, false);

	/// <summary>
	/// Defaults to 1, stored as an int and exposed as RichPresencePrivacy through a cast.
	/// </summary>
	protected DbInt RichPresencePrivacyColumn = new DbInt(1, "RichPresencePrivacy", "rich_presence_privacy", true, true, false, false, false);

	public DbUserAccount() : base("UserAccount", "user_account")
	{
		AddValue(UsernameColumn);
		AddValue(AuthColumn);
		AddValue(StatusColumn);
		AddValue(XpColumn);
		AddValue(LevelColumn);
		AddValue(FriendsLinks);
		AddValue(FlagColumn);
		AddValue(FacebookUserIdColumn);
		AddValue(FacebookAutoFriendColumn);
		AddValue(FacebookAutoShareColumn);
		AddValue(TwitterUserIdColumn);
		AddValue(TwitterAutoFriendColumn);
		AddValue(TwitterAutoShareColumn);
		AddValue(UnlockFlagsColumn);
		AddValue(RichPresencePrivacyColumn);
	}

	public string Username
	{
		get
		{
			return UsernameColumn.value;
		}
		set
		{
			UsernameColumn.value = value;
		}
	}

	/// <summary>
	/// Like DbMachineAccount.Status, the cast does no range check on the stored int.
	/// </summary>
	public AccountStatus Status
	{
		get
		{
			return (AccountStatus)StatusColumn.value;
		}
		set
		{
			StatusColumn.value = (int)value;
		}
	}

	public float Xp
	{
		get
		{
			return XpColumn.value;
		}
		set
		{
			XpColumn.value = value;
		}
	}

	public uint Level
	{
		get
		{
			return LevelColumn.value;
		}
		set
		{
			LevelColumn.value = value;
		}
	}

	public string Auth
	{
		get
		{
			return AuthColumn.value;
		}
		set
		{
			AuthColumn.value = value;
		}
	}

	public uint UnlockFlags
	{
		get
		{
			return UnlockFlagsColumn.value;
		}
		set
		{
			UnlockFlagsColumn.value = value;
		}
	}

	public string Flag
	{
		get
		{
			return FlagColumn.value;
		}
		set
		{
			FlagColumn.value = value;
		}
	}

	public string FacebookUserId
	{
		get
		{
			return FacebookUserIdColumn.value;
		}
		set
		{
			FacebookUserIdColumn.value = value;
		}
	}

	public bool FacebookAutoFriend
	{
		get
		{
			return FacebookAutoFriendColumn.value;
		}
		set
		{
			FacebookAutoFriendColumn.value = value;
		}
	}

	public bool FacebookAutoShare
	{
		get
		{
			return FacebookAutoShareColumn.value;
		}
		set
		{
			FacebookAutoShareColumn.value = value;
		}
	}

	/// <summary>
	/// Casts the stored int to the enum with no check that it names a defined member.
	/// </summary>
	public RichPresencePrivacy RichPresencePrivacy
	{
		get
		{
			return (RichPresencePrivacy)RichPresencePrivacyColumn.value;
		}
		set
		{
			RichPresencePrivacyColumn.value = (int)value;
		}
	}

	/// <summary>
	/// Exposes FriendsLinks.childItems and has no setter.
	/// </summary>
	public System.Collections.Generic.List<DbRecordLink<DbFriendRelation>> Friends
	{
		get
		{
			return FriendsLinks.childItems;
		}
	}

	/// <summary>
	/// Copies every column. Friend links are cloned in the middle of the sequence, right after Level.
	/// </summary>
	public override void Update(DbUserAccount src)
	{
		base.Update(src);
		Username = src.Username;
		Auth = src.Auth;
		Status = src.Status;
		Xp = src.Xp;
		Level = src.Level;
		FriendsLinks.Clone(src.FriendsLinks);
		// From this step on, columns are copied field to field on the source, which protected
		// access allows within the same class. The only exception is UnlockFlags, which goes
		// through its property.
		FlagColumn.value = src.FlagColumn.value;
		FacebookUserIdColumn.value = src.FacebookUserIdColumn.value;
		FacebookAutoFriendColumn.value = src.FacebookAutoFriendColumn.value;
		FacebookAutoShareColumn.value = src.FacebookAutoShareColumn.value;
		TwitterUserIdColumn.value = src.TwitterUserIdColumn.value;
		TwitterAutoFriendColumn.value = src.TwitterAutoFriendColumn.value;
		TwitterAutoShareColumn.value = src.TwitterAutoShareColumn.value;
		RichPresencePrivacyColumn.value = src.RichPresencePrivacyColumn.value;
		UnlockFlags = src.UnlockFlags;
	}
}
