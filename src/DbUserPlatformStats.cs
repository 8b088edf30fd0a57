/// <summary>
/// Maps a user_platform_stats row to ten typed columns. Each column is declared as a field,
/// registered in the constructor through AddValue, and read through a property where one is
/// exposed. Six columns have properties, while TotalRankedScore, Xp, UnlockFlags and Avatar are
/// only registered. Update copies the six exposed values from another record after the base update,
/// and DbUserPlatformStatsTable is the table type that pairs with this record.
/// </summary>
public class DbUserPlatformStats : DbRecord<DbUserPlatformStats>
{
    /// <summary>
    /// Each column is built from a default value, a PascalCase name and the matching snake_case
    /// column name, followed by boolean flags.
    /// </summary>
    protected DbUint		CoinsColumn		= new DbUint(0u, "Coins", "coins", true, true, false, false, false);
    protected DbUint		TotalRankedScoreColumn		= new DbUint(0u, "TotalRankedScore", "total_ranked_score", true, true, false, false, false);
    protected DbFloat		XpColumn		= new DbFloat(0f, "Xp", "xp", true, true, false, false, false);
    protected DbUint		UnlockFlagsColumn		= new DbUint(0u, "UnlockFlags", "unlock_flags", true, true, false, false, false);
	protected DbString		AvatarColumn		= new DbString(string.Empty, "Avatar", "avatar", true, true, false);
	protected DbString		PrefsColumn		= new DbString(string.Empty, "Prefs", "prefs", true, true, false);
	protected DbString		SubscriptionReceiptCodeColumn		= new DbString(string.Empty, "SubscriptionReceiptCode", "subscription_receipt_code", true, true, false);
	/// <summary>
	/// The two timestamp columns start from a null default rather than a value, unlike the numeric
	/// and string columns.
	/// </summary>
	protected DbTimestamp	SubscriptionExpirationColumn		= new DbTimestamp(null, "SubscriptionExpiration", "subscription_expiration", true, false, false, false, false);
	protected DbTimestamp	WatchAdsQuotaResetDateColumn		= new DbTimestamp(null, "WatchAdsQuotaResetDate", "watch_ads_quota_reset_date", true, false, false, false, false);
	protected DbInt			WatchAdsRemaningRewardsColumn		= new DbInt(0, "WatchAdsRemaningRewards", "watch_ads_remaning_rewards", true, true, false, false, false);

    public DbUserPlatformStats() : base("UserPlatformStats", "user_platform_stats")
    {
        AddValue(CoinsColumn);
        AddValue(TotalRankedScoreColumn);
        AddValue(XpColumn);
        AddValue(UnlockFlagsColumn);
		AddValue(AvatarColumn);
        AddValue(PrefsColumn);
		AddValue(SubscriptionReceiptCodeColumn);
		AddValue(SubscriptionExpirationColumn);
		AddValue(WatchAdsQuotaResetDateColumn);
		AddValue(WatchAdsRemaningRewardsColumn);
    }

    public uint	Coins
    {
        get				{ return CoinsColumn.value; }
        set				{ CoinsColumn.value = value; }
    }

	public string	Prefs	
	{
		get				{ return PrefsColumn.value; }
		set				{ PrefsColumn.value = value; }
	}

	public string SubscriptionReceiptCode
	{
		get				{ return SubscriptionReceiptCodeColumn.value; }
		set				{ SubscriptionReceiptCodeColumn.value = value; }
	}

	public TimeStamp	SubscriptionExpiration
	{
		get				{ return SubscriptionExpirationColumn.value; }
		set				{ SubscriptionExpirationColumn.value = value; }
	}

	public int WatchAdsRemaningRewards
	{
		get				{ return WatchAdsRemaningRewardsColumn.value; }
		set				{ WatchAdsRemaningRewardsColumn.value = value; }
	}

	public TimeStamp WatchAdsQuotaResetDate
	{
		get				{ return WatchAdsQuotaResetDateColumn.value; }
		set				{ WatchAdsQuotaResetDateColumn.value = value; }
	}

    /// <summary>
    /// A new column must be assigned here, as well as registered in the constructor, for Update to
    /// carry it across. The four unexposed columns are not assigned here.
    /// </summary>
    public override void Update(DbUserPlatformStats src)
    {
        base.Update(src);

        Coins								= src.Coins;
		Prefs								= src.Prefs;
		SubscriptionReceiptCode				= src.SubscriptionReceiptCode;
		SubscriptionExpiration				= src.SubscriptionExpiration;
		WatchAdsRemaningRewards				= src.WatchAdsRemaningRewards;
		WatchAdsQuotaResetDate				= src.WatchAdsQuotaResetDate;
    }
}

public class DbUserPlatformStatsTable : DbTable<DbUserPlatformStatsTable,DbUserPlatformStats>
{
}
