/// <summary>
/// Declares the DbUserAccountActivity table by passing itself and its record type to DbTable.
/// </summary>
public class DbUserAccountActivityTable : DbTable<DbUserAccountActivityTable, DbUserAccountActivity>
{
    public DbUserAccountActivityTable() {}
}
