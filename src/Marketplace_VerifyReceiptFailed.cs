/// <summary>
/// Adds nothing beyond a constructor that calls the base State constructor.
/// </summary>
public class Marketplace_VerifyReceiptFailed : State<Marketplace_VerifyReceiptFailed>
{
    public Marketplace_VerifyReceiptFailed() : base()
    {
    }
}
