/// <summary>
/// Declares the DbSubscriptionOffer table by passing itself and DbSubscriptionOffer to DbTable.
/// </summary>
public class DbSubscriptionOfferTable : DbTable<DbSubscriptionOfferTable, DbSubscriptionOffer>
{
    public DbSubscriptionOfferTable() {}
}
