/// <summary>
/// Error state for a failed ad view; on OK it returns to the offer list if offers were already
/// requested, otherwise to the inactive marketplace state.
/// </summary>
[HasSubStates]
public class Marketplace_WatchAdFailed : Common_ErrorBase<Marketplace_WatchAdFailed>
{
	public void Configure(string reasonKey)
	{
		base.Configure("WATCH_AD_FAILED_TITLE", reasonKey);
	}
	
	protected override void ProcessOkPress ()
	{
		base.ProcessOkPress ();
		
		if(Marketplace.Instance.AttemptedToGetOffers)
			StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
		else
			StateMachine.GotoState(State<Marketplace_Inactive>.Instance);
	}
}
