/// <summary>
/// Holds one award granted to a user: user and award ids starting at -1, a platform int starting at
/// 4, and an awarded date with a null default. It registers these four columns but adds no
/// properties or Update override.
/// </summary>
public class DbUserAward : DbRecord<DbUserAward>
{
	protected DbInt UserIdColumn = new DbInt(-1, "UserId", "user_id", true, true, false, false, false);

	protected DbInt AwardIdColumn = new DbInt(-1, "AwardId", "award_id", true, true, false, false, false);

	protected DbInt PlatformColumn = new DbInt(4, "Platform", "platform", true, true, false, false, true);

	protected DbTimestamp AwardedDateColumn = new DbTimestamp(null, "AwardedDate", "awarded_date", true, false, false, false, true);

	public DbUserAward() : base("UserAward", "user_award")
	{
		AddValue(UserIdColumn);
		AddValue(AwardIdColumn);
		AddValue(PlatformColumn);
		AddValue(AwardedDateColumn);
	}
}
