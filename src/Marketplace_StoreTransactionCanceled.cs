/// <summary>
/// Error state for a canceled store transaction: its title and message come from localized text
/// keys, and pressing OK first runs the base OK handling, then moves the state machine to
/// Marketplace_ShowOffers.
/// </summary>
public class Marketplace_StoreTransactionCanceled : Common_ErrorBase<Marketplace_StoreTransactionCanceled>
{
    public Marketplace_StoreTransactionCanceled() : base()
    {
    }

    protected override string GetTitleText()
    {
        return Localize.GetText("STORE_TRANSACTION_CANCELED_TITLE");
    }

    protected override string GetMessageText()
    {
        return Localize.GetText("STORE_TRANSACTION_CANCELED_MSG");
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
    }
}
