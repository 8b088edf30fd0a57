/// <summary>
/// Declares the DbUserAward table by passing itself and DbUserAward to DbTable.
/// </summary>
public class DbUserAwardTable : DbTable<DbUserAwardTable, DbUserAward>
{
    public DbUserAwardTable() {}
}
