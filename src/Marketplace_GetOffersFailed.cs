/*
 * Error dialog for a failed offer fetch: Configure pairs a fixed title with the reason key, and
 * entering the state logs that reason. OK closes the marketplace by going to the inactive state,
 * rather than going back to the offers list.
 */
using UnityEngine;

public class Marketplace_GetOffersFailed : Common_ErrorBase<Marketplace_GetOffersFailed> 
{
	public Marketplace_GetOffersFailed() : base() {}

	public void Configure(string reasonKey)
	{
		base.Configure("GET_OFFERS_FAILED_TITLE", reasonKey);
	}
	
	public override void EnterState(StateBase priorState)
	{
		base.EnterState (priorState);
		
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			.SetEventCategory("Marketplace")
			.SetEventAction ("RequestGetOffersFailed")
			.SetEventLabel (messageKey)
			.SetEventValue (0)
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
			);
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<Marketplace_Inactive>.Instance);
	}
}
