/// <summary>
/// Table type for DbMachineAccount records, adding nothing to DbTable.
/// </summary>
public class DbMachineAccountTable : DbTable<DbMachineAccountTable, DbMachineAccount>
{
}
