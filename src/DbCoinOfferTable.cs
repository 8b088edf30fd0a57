/// <summary>
/// Table of coin offer records, typed on itself and on DbCoinOffer.
/// </summary>
public class DbCoinOfferTable : DbTable<DbCoinOfferTable, DbCoinOffer>
{
    public DbCoinOfferTable() {}
}
