/// <summary>
/// Declares the DbUserPlatformActivity table by passing itself and its record type to DbTable.
/// </summary>
public class DbUserPlatformActivityTable : DbTable<DbUserPlatformActivityTable, DbUserPlatformActivity>
{
    public DbUserPlatformActivityTable() {}
}
