/// <summary>
/// Declares only a parameterless constructor chaining to the base State constructor.
/// </summary>
public class Marketplace_VerifyAdWatchedFailed : State<Marketplace_VerifyAdWatchedFailed>
{
    public Marketplace_VerifyAdWatchedFailed() : base()
    {
    }
}
