/// <summary>
/// Record named "SubscriptionTransactionReceipt" and "subscription_transaction_receipt" that
/// registers no values of its own, so Update only delegates to the base.
/// </summary>
public class DbSubscriptionTransactionReceipt : DbRecord<DbSubscriptionTransactionReceipt>
{
    public DbSubscriptionTransactionReceipt() : base("SubscriptionTransactionReceipt", "subscription_transaction_receipt")
    {
    }

    public override void Update(DbSubscriptionTransactionReceipt src)
    {
        base.Update(src);
    }
}
