/*
 * Error dialog shown when an offer cannot be bought. Its title and message are fixed localized
 * texts, and entering the state logs an analytics event.
 */
using UnityEngine;

public class Marketplace_BuyOfferUnavailable : Common_ErrorBase<Marketplace_BuyOfferUnavailable> 
{
	public Marketplace_BuyOfferUnavailable() : base() {}
	
	/// <summary>
	/// Continue
	/// </summary>
	
	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		// OK leads back to the offers list rather than closing the marketplace.
		StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
	}
	
	protected override string GetTitleText()
	{
		return Localize.GetText("BUY_OFFER_UNAVAILABLE_TITLE");
	}

	protected override string GetMessageText()
	{
		return Localize.GetText("BUY_OFFER_UNAVAILABLE_MSG");
	}
	
	public override void EnterState(StateBase priorState)
	{
		base.EnterState (priorState);
		
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			.SetEventCategory("Marketplace")
			.SetEventAction ("RequestBuyOfferUnavailable")
			.SetEventLabel (messageKey)
			.SetEventValue (0)
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
			);
	}
}
