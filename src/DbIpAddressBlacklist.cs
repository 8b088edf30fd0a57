/// <summary>
/// Record for ip_address_blacklist with no columns; Update only runs the base copy.
/// </summary>
public class DbIpAddressBlacklist : DbRecord<DbIpAddressBlacklist>
{
	public DbIpAddressBlacklist() : base("IpAddressBlacklist", "ip_address_blacklist")
	{
	}

	public override void Update(DbIpAddressBlacklist src)
	{
		base.Update(src);
	}
}
