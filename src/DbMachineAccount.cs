/// <summary>
/// Describes one machine account: a location name, region, language, an auth string, a total ranked
/// score, a status and unlock flags. Status is stored as an int and cast to and from AccountStatus.
/// Unlock flags are a plain uint.
/// </summary>
public class DbMachineAccount : DbRecord<DbMachineAccount>
{
	/// <summary>
	/// This is the only column in this record whose first flag is false, and the only one with a
	/// non-empty text default.
	/// </summary>
	protected DbChar64 LocationNameColumn = new DbChar64("Unknown Location", "LocationName", "location_name", false, true, false, false);

	protected DbInt RegionColumn = new DbInt(536870912, "Region", "region", true, true, false, false, false);

	protected DbInt LanguageColumn = new DbInt(0, "Language", "language", true, true, false, false, false);

	protected DbString AuthColumn = new DbString(string.Empty, "Auth", "auth", true, true, false);

	protected DbUint TotalRankedScoreColumn = new DbUint(0u, "TotalRankedScore", "total_ranked_score", true, true, false, false, false);

	protected DbInt StatusColumn = new DbInt(0, "Status", "status", true, true, false, false, false);

	protected DbUint UnlockFlagsColumn = new DbUint(0u, "UnlockFlags", "unlock_flags", true, true, false, false, false);

	public DbMachineAccount() : base("MachineAccount", "machine_account")
	{
		AddValue(LocationNameColumn);
		AddValue(RegionColumn);
		AddValue(LanguageColumn);
		AddValue(AuthColumn);
		AddValue(TotalRankedScoreColumn);
		AddValue(StatusColumn);
		AddValue(UnlockFlagsColumn);
	}

	public string LocationName
	{
		get
		{
			return LocationNameColumn.value;
		}
		set
		{
			LocationNameColumn.value = value;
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

	/// <summary>
	/// The cast has no range check, so a stored int that matches no AccountStatus member still
	/// comes back as that numeric enum value.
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

	/// <summary>
	/// Runs base.Update, then copies location name, auth, status and unlock flags. Auth is set
	/// column to column, while the others go through their properties.
	/// </summary>
	public override void Update(DbMachineAccount src)
	{
		base.Update(src);
		LocationName = src.LocationName;
		AuthColumn.value = src.AuthColumn.value;
		Status = src.Status;
		UnlockFlags = src.UnlockFlags;
	}
}
