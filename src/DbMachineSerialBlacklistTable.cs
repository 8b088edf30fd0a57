/// <summary>
/// Table type for DbMachineSerialBlacklist records, adding nothing to DbTable.
/// </summary>
public class DbMachineSerialBlacklistTable : DbTable<DbMachineSerialBlacklistTable, DbMachineSerialBlacklist>
{
}
