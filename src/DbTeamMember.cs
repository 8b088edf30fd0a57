/// <summary>
/// Holds one team membership: user and team ids starting at -1, a permission level starting at 0, a
/// pending flag that starts true, and a join date with a null default. It registers these five
/// columns but defines no properties and no Update override of its own.
/// </summary>
public class DbTeamMember : DbRecord<DbTeamMember>
{
	protected DbInt UserIdColumn = new DbInt(-1, "UserId", "user_id", true, true, false, false, false);

	protected DbInt TeamIdColumn = new DbInt(-1, "TeamId", "team_id", true, true, false, false, false);

	protected DbInt PermissionsLevelColumn = new DbInt(0, "PermissionsLevel", "permissions_level", true, true, false, false, false);

	protected DbBool PendingColumn = new DbBool(true, "Pending", "pending", true, true, false);

	protected DbTimestamp JoinDateColumn = new DbTimestamp(null, "JoinDate", "join_date", true, false, false, false, true);

	public DbTeamMember() : base("TeamMember", "team_member")
	{
		AddValue(UserIdColumn);
		AddValue(TeamIdColumn);
		AddValue(PermissionsLevelColumn);
		AddValue(PendingColumn);
		AddValue(JoinDateColumn);
	}
}
