/// <summary>
/// Table type for DbIpAddressBlacklist records, adding nothing to DbTable.
/// </summary>
public class DbIpAddressBlacklistTable : DbTable<DbIpAddressBlacklistTable, DbIpAddressBlacklist>
{
}
