/// <summary>
/// Record for platform_info with no columns; Update only runs the base copy.
/// </summary>
public class DbPlatformInfo : DbRecord<DbPlatformInfo>
{
	public DbPlatformInfo() : base("PlatformInfo", "platform_info")
	{
	}

	public override void Update(DbPlatformInfo src)
	{
		base.Update(src);
	}
}
