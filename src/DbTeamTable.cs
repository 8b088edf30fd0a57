/// <summary>
/// Declares the DbTeam table by passing itself and DbTeam to DbTable.
/// </summary>
public class DbTeamTable : DbTable<DbTeamTable, DbTeam>
{
    public DbTeamTable() {}
}
