/// <summary>
/// Table type for DbFriendRelation records, adding nothing to DbTable.
/// </summary>
public class DbFriendRelationTable : DbTable<DbFriendRelationTable, DbFriendRelation>
{
}
