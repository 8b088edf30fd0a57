/// <summary>
/// Declares the receipt table by passing itself and DbSubscriptionTransactionReceipt to DbTable.
/// </summary>
public class DbSubscriptionTransactionReceiptTable : DbTable<DbSubscriptionTransactionReceiptTable, DbSubscriptionTransactionReceipt>
{
    public DbSubscriptionTransactionReceiptTable() {}
}
