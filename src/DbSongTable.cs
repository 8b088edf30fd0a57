/// <summary>
/// Declares the DbSong table by passing itself and DbSong to DbTable.
/// </summary>
public class DbSongTable : DbTable<DbSongTable, DbSong>
{
    public DbSongTable() {}
}
