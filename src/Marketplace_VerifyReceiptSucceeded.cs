/// <summary>
/// Contains just a parameterless constructor that defers to its State base.
/// </summary>
public class Marketplace_VerifyReceiptSucceeded : State<Marketplace_VerifyReceiptSucceeded>
{
    public Marketplace_VerifyReceiptSucceeded() : base()
    {
    }
}
