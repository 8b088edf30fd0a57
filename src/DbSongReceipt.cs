/// <summary>
/// Record for song_receipt with no columns; Update only runs the base copy.
/// </summary>
public class DbSongReceipt : DbRecord<DbSongReceipt>
{
	public DbSongReceipt() : base("SongReceipt", "song_receipt")
	{
	}

	public override void Update(DbSongReceipt src)
	{
		base.Update(src);
	}
}
