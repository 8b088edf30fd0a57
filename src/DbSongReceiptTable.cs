/// <summary>
/// Table type for DbSongReceipt records, adding nothing to DbTable.
/// </summary>
public class DbSongReceiptTable : DbTable<DbSongReceiptTable, DbSongReceipt>
{
}
