/// <summary>
/// Declares the DbTeamMember table by passing itself and DbTeamMember to DbTable.
/// </summary>
public class DbTeamMemberTable : DbTable<DbTeamMemberTable, DbTeamMember>
{
    public DbTeamMemberTable() {}
}
