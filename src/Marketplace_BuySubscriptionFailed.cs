/*
 * Error dialog for a failed subscription purchase: it pairs a fixed title key with the reason key,
 * plays the denial announcement and logs the reason on entry. OK returns to the offers list.
 */
using UnityEngine;

public class Marketplace_BuySubscriptionFailed : Common_ErrorBase<Marketplace_BuySubscriptionFailed> 
{
	public Marketplace_BuySubscriptionFailed() : base() {}

	/// <summary>
	/// Continue
	/// </summary>
	
	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
	}

	/// <summary>
	/// The purchase state calls this with the reason it received, before the transition.
	/// </summary>
	public void Configure(string reasonKey)
	{
		base.Configure("BUY_SUBSCRIPTION_FAILED_TITLE", reasonKey);
	}

	public override void EnterState(StateBase priorState)
	{
		base.EnterState (priorState);

		SubSystem<AudioMgr>.Instance.Announcer.TransactionDenied.Play();

		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			.SetEventCategory("Marketplace")
			.SetEventAction ("RequestSubscriptionOfferFailed")
			.SetEventLabel (messageKey)
			.SetEventValue (0)
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
			);
	}

	public override void ExitState (StateBase nextState)
	{
		base.ExitState (nextState);
	}
}
