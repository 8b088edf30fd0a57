/// <summary>
/// One chart of a song: its difficulty, scoring version, chart file version and checksum, the client
/// version it needs, its availability and play counters. Charts arrive nested in their song's chart
/// links.
/// </summary>
public class DbChart : DbRecord<DbChart>
{
	/// <summary>
	/// Only the parent song's Id is kept here. Update copies just that Id.
	/// </summary>
	public DbRecordLink<DbSong> ParentSong = new DbRecordLink<DbSong>("ParentSong", "parent_song_id", true);

	protected DbInt DifficultyColumn = new DbInt(0, "Difficulty", "difficulty", true, true, false, false, false);

	protected DbUint ScoringVersionColumn = new DbUint(0u, "ScoringVersion", "scoring_version", true, true, false, false, false);

	protected DbUint CacheVersionColumn = new DbUint(0u, "CacheVersion", "cache_version", true, true, false, false, false);

	/// <summary>
	/// The checksum is a DbString, not one of the fixed-width Char columns used for names.
	/// </summary>
	protected DbString ChecksumColumn = new DbString(string.Empty, "Checksum", "checksum", true, true, false);

	protected DbUint MinClientVersionColumn = new DbUint(0u, "MinClientVersion", "min_client_version", true, true, false, false, false);

	protected DbBool AvailableColumn = new DbBool(false, "Available", "available", true, true, false);

	protected DbBool SubscriptionRequiredColumn = new DbBool(false, "SubscriptionRequired", "subscription_required", true, true, false);

	protected DbUint ClearCountColumn = new DbUint(0u, "ClearCount", "clear_count", true, true, false, false, false);

	protected DbUint FullComboCountColumn = new DbUint(0u, "FullComboCount", "full_combo_count", true, true, false, false, false);

	protected DbUint FailCountColumn = new DbUint(0u, "FailCount", "fail_count", true, true, false, false, false);

	protected DbUint RetryCountColumn = new DbUint(0u, "RetryCount", "retry_count", true, true, false, false, false);

	protected DbUint PlayTimeColumn = new DbUint(0u, "PlayTime", "play_time", true, true, false, false, false);

	public DbChart() : base("Chart", "chart")
	{
		AddValue(ParentSong);
		AddValue(DifficultyColumn);
		AddValue(ScoringVersionColumn);
		AddValue(CacheVersionColumn);
		AddValue(ChecksumColumn);
		AddValue(MinClientVersionColumn);
		AddValue(AvailableColumn);
		AddValue(SubscriptionRequiredColumn);
		AddValue(ClearCountColumn);
		AddValue(FullComboCountColumn);
		AddValue(FailCountColumn);
		AddValue(RetryCountColumn);
		AddValue(PlayTimeColumn);
	}

	public Song.Difficulty difficulty
	{
		get
		{
			return (Song.Difficulty)DifficultyColumn.value;
		}
		set
		{
			DifficultyColumn.value = (int)value;
		}
	}

	/// <summary>
	/// Despite its name, version reads ScoringVersion, not CacheVersion. The cache version has its
	/// own property below.
	/// </summary>
	public uint version
	{
		get
		{
			return ScoringVersionColumn.value;
		}
		set
		{
			ScoringVersionColumn.value = value;
		}
	}

	public uint CacheVersion
	{
		get
		{
			return CacheVersionColumn.value;
		}
		set
		{
			CacheVersionColumn.value = value;
		}
	}

	/// <summary>
	/// ExpectedChecksum maps to the "Checksum" column. The name on each side differs.
	/// </summary>
	public string ExpectedChecksum
	{
		get
		{
			return ChecksumColumn.value;
		}
		set
		{
			ChecksumColumn.value = value;
		}
	}

	public uint MinClientVersion
	{
		get
		{
			return MinClientVersionColumn.value;
		}
		set
		{
			MinClientVersionColumn.value = value;
		}
	}

	/// <summary>
	/// Available and SubscriptionRequired both default to false until the server sends them.
	/// </summary>
	public bool Available
	{
		get
		{
			return AvailableColumn.value;
		}
		set
		{
			AvailableColumn.value = value;
		}
	}

	public bool SubscriptionRequired
	{
		get
		{
			return SubscriptionRequiredColumn.value;
		}
		set
		{
			SubscriptionRequiredColumn.value = value;
		}
	}

	public uint ClearCount
	{
		get
		{
			return ClearCountColumn.value;
		}
		set
		{
			ClearCountColumn.value = value;
		}
	}

	public uint FullComboCount
	{
		get
		{
			return FullComboCountColumn.value;
		}
		set
		{
			FullComboCountColumn.value = value;
		}
	}

	public uint FailCount
	{
		get
		{
			return FailCountColumn.value;
		}
		set
		{
			FailCountColumn.value = value;
		}
	}

	public uint RetryCount
	{
		get
		{
			return RetryCountColumn.value;
		}
		set
		{
			RetryCountColumn.value = value;
		}
	}

	public uint PlayTime
	{
		get
		{
			return PlayTimeColumn.value;
		}
		set
		{
			PlayTimeColumn.value = value;
		}
	}

	/// <summary>
	/// Update copies the play counters too, so any local counts are replaced by those in src.
	/// </summary>
	public override void Update(DbChart src)
	{
		base.Update(src);
		ParentSong.Id = src.ParentSong.Id;
		difficulty = src.difficulty;
		version = src.version;
		CacheVersion = src.CacheVersion;
		ExpectedChecksum = src.ExpectedChecksum;
		MinClientVersion = src.MinClientVersion;
		Available = src.Available;
		SubscriptionRequired = src.SubscriptionRequired;
		ClearCount = src.ClearCount;
		FullComboCount = src.FullComboCount;
		FailCount = src.FailCount;
		RetryCount = src.RetryCount;
		PlayTime = src.PlayTime;
	}
}
