/// <summary>
/// Table of award records, typed on itself and on DbAward.
/// </summary>
public class DbAwardTable : DbTable<DbAwardTable, DbAward>
{
    public DbAwardTable() {}
}
