/// <summary>
/// Record named "DbUserPlatformActivity" and "user_platform_activity" with no values of its own, so
/// Update only delegates to the base.
/// </summary>
public class DbUserPlatformActivity : DbRecord<DbUserPlatformActivity>
{
	public DbUserPlatformActivity() : base("DbUserPlatformActivity", "user_platform_activity")
	{
	}
	
	public override void Update(DbUserPlatformActivity src)
	{
		base.Update(src);
	}
}
