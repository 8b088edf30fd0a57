/// <summary>
/// Table of award collection records, typed on itself and on DbAwardCollection.
/// </summary>
public class DbAwardCollectionTable : DbTable<DbAwardCollectionTable, DbAwardCollection>
{
    public DbAwardCollectionTable() {}
}
