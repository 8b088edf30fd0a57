/*
 * Starts a subscription purchase for the product id of the transaction manager's current
 * subscription offer; guests are sent to the login-required state instead. The success and failure
 * handlers each detach both listeners before moving on, and the failure reason is handed to the
 * failed state before that state is entered.
 */
using UnityEngine;

public class Marketplace_BuySubscription : State<Marketplace_BuySubscription>
{
	public Marketplace_BuySubscription() : base() {}

	public override void EnterState(StateBase priorState)
	{
		base.EnterState (priorState);

		if (SubSystem<UserAccountMgr>.Instance.IsGuest)
		{
			StateMachine.GotoState(State<Marketplace_RequireLogin>.Instance);
		}
		else
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
				.SetEventCategory("Marketplace")
				.SetEventAction ("RequestBuySubscription")
				.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
			);
			SubSystem<TransactionMgr>.Instance.BuySubscriptionRequest.OnRequestSucceeded += OnBuySubscriptionSucceeded;
			SubSystem<TransactionMgr>.Instance.BuySubscriptionRequest.OnRequestFailed += OnBuySubscriptionFailed;
			// CurrentSubscriptionOffer has to be set before this state is entered, because its
			// ProductId is read here.
			SubSystem<TransactionMgr>.Instance.BuySubscriptionRequest.Execute(SubSystem<TransactionMgr>.Instance.CurrentSubscriptionOffer.ProductId);
		}
	}

	void OnBuySubscriptionSucceeded(bool serverHasMoreData)
	{
		SubSystem<TransactionMgr>.Instance.BuySubscriptionRequest.OnRequestSucceeded -= OnBuySubscriptionSucceeded;
		SubSystem<TransactionMgr>.Instance.BuySubscriptionRequest.OnRequestFailed -= OnBuySubscriptionFailed;

		StateMachine.GotoState(State<Marketplace_BuySubscriptionSucceeded>.Instance);
	}

	void OnBuySubscriptionFailed(int responseCode, string reason, bool serverProvidedReason)
	{
		SubSystem<TransactionMgr>.Instance.BuySubscriptionRequest.OnRequestSucceeded -= OnBuySubscriptionSucceeded;
		SubSystem<TransactionMgr>.Instance.BuySubscriptionRequest.OnRequestFailed -= OnBuySubscriptionFailed;

		State<Marketplace_BuySubscriptionFailed>.Instance.Configure(reason);
		StateMachine.GotoState(State<Marketplace_BuySubscriptionFailed>.Instance);
	}

	/// <summary>
	/// Exiting does not detach the request listeners, so they stay attached until one of the
	/// callbacks runs.
	/// </summary>
	public override void ExitState (StateBase nextState)
	{
		base.ExitState (nextState);
	}
}
