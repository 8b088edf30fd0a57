/// <summary>
/// Declares the DbSongVisualOffset table by passing itself and its record type to DbTable.
/// </summary>
public class DbSongVisualOffsetTable : DbTable<DbSongVisualOffsetTable, DbSongVisualOffset>
{
	public DbSongVisualOffsetTable() {}
}
