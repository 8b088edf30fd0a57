/// <summary>
/// Declares the DbUserAccount table by passing itself and DbUserAccount to DbTable.
/// </summary>
public class DbUserAccountTable : DbTable<DbUserAccountTable, DbUserAccount>
{
    public DbUserAccountTable() {}
}
