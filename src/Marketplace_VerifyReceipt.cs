/// <summary>
/// State type whose sole member is a constructor calling base().
/// </summary>
public class Marketplace_VerifyReceipt : State<Marketplace_VerifyReceipt>
{
    public Marketplace_VerifyReceipt() : base()
    {
    }
}
