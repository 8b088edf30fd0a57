using UnityEngine;

public class Marketplace_GetOffers : State<Marketplace_GetOffers>
{
	public Marketplace_GetOffers() : base() {}

	public override void EnterState(StateBase priorState)
	{
		Marketplace.Instance.AttemptedToGetOffers = true;

		base.EnterState (priorState);

		//
		// Start sync request to get the available premium offers
		//
		
		SubSystem<TransactionMgr>.Instance.SyncMarketplaceOffersRequest.OnRequestSucceeded += OnGetOffersSucceeded;
		SubSystem<TransactionMgr>.Instance.SyncMarketplaceOffersRequest.OnRequestFailed += OnGetOffersFailed;
		SubSystem<TransactionMgr>.Instance.SyncMarketplaceOffersRequest.Execute();

#if UNITY_IPHONE || UNITY_ANDROID
		Unibiller.onBillerReady += OnBillerInitializationComplete;
#endif
		
		//
		// Track GA Event
		//
		
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			.SetEventCategory("Marketplace")
		    .SetEventAction ("RequestGetOffers")
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
		    );
	}

	public override void ExitState (StateBase nextState)
	{
		base.ExitState (nextState);

		SubSystem<TransactionMgr>.Instance.SyncMarketplaceOffersRequest.OnRequestSucceeded -= OnGetOffersSucceeded;
		SubSystem<TransactionMgr>.Instance.SyncMarketplaceOffersRequest.OnRequestFailed -= OnGetOffersFailed;

#if UNITY_IPHONE || UNITY_ANDROID
		Unibiller.onBillerReady -= OnBillerInitializationComplete;
#endif
	}

	void OnGetOffersSucceeded(bool serverHasMoreData)
	{
		// hide this in editor
#if UNITY_IPHONE || UNITY_ANDROID

		if (Unibiller.Initialised)
#endif
		{
			StateMachine.GotoState(State<Marketplace_ValidatePending>.Instance);
		} 
#if UNITY_IPHONE || UNITY_ANDROID

		else 
		{
			Resources.Load("unibillInventory.json");

			Unibiller.Initialise(null);
		}
#endif
	}
#if UNITY_IPHONE || UNITY_ANDROID
	private void OnBillerInitializationComplete(UnibillState state)
	{
		Unibiller.onBillerReady -= OnBillerInitializationComplete;
		if(state != UnibillState.CRITICAL_ERROR)
		{
			StateMachine.GotoState(State<Marketplace_ValidatePending>.Instance);
		}
		else
		{
			State<Marketplace_GetOffersFailed>.Instance.Configure("BILLING_SYSTEM_INIT_ERROR");
			StateMachine.GotoState(State<Marketplace_GetOffersFailed>.Instance);
		}
	}
#endif
	void OnGetOffersFailed(int responseCode, string reason, bool serverProvidedReason)
	{
		State<Marketplace_GetOffersFailed>.Instance.Configure(reason);
		StateMachine.GotoState(State<Marketplace_GetOffersFailed>.Instance);
	}
}
