/*
 * Runs one coin-offer purchase for the offer set by Configure. Guests go to the login-required
 * state; anyone else starts a store purchase, and a successful store transaction is followed by a
 * server receipt validation. Each step subscribes its handlers before starting its call, and each
 * handler removes all of that step's handlers before moving on, so only one outcome per step is
 * handled. While validation is pending, a redemption ticket built from the store result is held.
 * If validation fails for any reason other than a rejected receipt, that ticket is added to the
 * user's pending redemptions.
 */
using UnityEngine;

public class Marketplace_BuyOffer : State<Marketplace_BuyOffer>
{
	private CoinOffer requestedOffer;
	/// <summary>
	/// Built in ValidateReceipt from the store item's id and receipt; it is cleared on validation
	/// success and on exit.
	/// </summary>
	private OfferRedemptionTicket pendingTicket;

	public Marketplace_BuyOffer() : base() {}
	
	public void Configure(CoinOffer requestOffer)
	{
		requestedOffer = requestOffer;
	}

	public override void EnterState(StateBase priorState)
	{	
		base.EnterState(priorState);

		// Guests are not allowed to buy, so no analytics event is logged and no store call is made
		// for them.
		if (SubSystem<UserAccountMgr>.Instance.IsGuest)
		{
			StateMachine.GotoState(State<Marketplace_RequireLogin>.Instance);
		}
		else
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
				.SetEventCategory("Marketplace")
				.SetEventAction ("RequestBuyOffer")
				.SetEventLabel (this.requestedOffer.OfferCode)
				.SetEventValue (this.requestedOffer.OfferAmount)
					.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
				);

			SubSystem<TransactionMgr>.Instance.OnBuyConsumableSucceeded += OnStoreTransactionSucceeded;
			SubSystem<TransactionMgr>.Instance.OnBuyConsumableFailed += OnStoreTransactionFailed;
			SubSystem<TransactionMgr>.Instance.OnBuyConsumableCanceled += OnStoreTransactionCanceled;

			// The offer's description is the value the store is asked for, and the same value is
			// sent again with the receipt for validation.
			SubSystem<TransactionMgr>.Instance.BuyConsumable(this.requestedOffer.OfferDescription);
		}
	}

	void OnStoreTransactionCanceled()
	{
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableSucceeded -= OnStoreTransactionSucceeded;
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableFailed -= OnStoreTransactionFailed;
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableCanceled -= OnStoreTransactionCanceled;
		
		StateMachine.GotoState(State<Marketplace_StoreTransactionCanceled>.Instance);
	}

	/// <summary>
	/// The store listeners are removed before validation starts, so later store events are no
	/// longer routed to this state.
	/// </summary>
	void OnStoreTransactionSucceeded(PurchasableItem consumable)
	{
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableSucceeded -= OnStoreTransactionSucceeded;
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableFailed -= OnStoreTransactionFailed;
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableCanceled -= OnStoreTransactionCanceled;

		ValidateReceipt(consumable);
	}

	void OnStoreTransactionFailed()
	{
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableSucceeded -= OnStoreTransactionSucceeded;
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableFailed -= OnStoreTransactionFailed;
		SubSystem<TransactionMgr>.Instance.OnBuyConsumableCanceled -= OnStoreTransactionCanceled;

		State<Marketplace_BuyOfferFailed>.Instance.Configure("BUY_OFFER_STORE_TRANSACTION_FAILED_MSG", false);
		StateMachine.GotoState(State<Marketplace_BuyOfferFailed>.Instance);
	}

	protected void ValidateReceipt(PurchasableItem consumable)
	{
		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			.SetEventCategory("Marketplace")
				.SetEventAction ("ValidateCoinOfferReceipt")
				.SetEventLabel (this.requestedOffer.OfferCode)
				.SetEventValue (this.requestedOffer.OfferAmount)
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
			);

		//
		// Validate the receipt
		//
		
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestSucceeded += OnValidateCoinOfferReceiptSucceeded;
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestFailed += OnValidateCoinOfferReceiptFailed;
		
		// The ticket is created before the request runs, so it already exists if the failure
		// callback fires.
		this.pendingTicket = new OfferRedemptionTicket(OfferRedemptionTicket.OfferType.CoinOffer, consumable.Id, consumable.receipt);
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.Execute(this.requestedOffer.OfferDescription, consumable.receipt);
	}

	/// <summary>
	/// Example: a response code equal to InvalidReceipt marks the receipt as rejected, so no ticket
	/// is stored; any other code appends the ticket for a later redemption. Either way, the failed
	/// state is told that this was a validation error and whether the receipt was rejected.
	/// </summary>
	void OnValidateCoinOfferReceiptFailed(int responseCode, string reason, bool serverProvidedReason)
	{
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestSucceeded -= OnValidateCoinOfferReceiptSucceeded;
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestFailed -= OnValidateCoinOfferReceiptFailed;

		//
		// Unless the receipt was rejected, keep the ticket for a later redemption.
		//

		bool receiptRejected = (responseCode == (int)ValidateCoinOfferReceiptWebRequest.ValidateBuyCoinOfferFailedReason.InvalidReceipt);

		if (pendingTicket != null)
		{
			if (!receiptRejected)
			{
				// The whole list is read, appended to and written back, so the new ticket joins
				// any tickets already stored.
				System.Collections.Generic.List<OfferRedemptionTicket> pendingRedemptions = SubSystem<UserAccountMgr>.Instance.GetPendingRedemptions();
				pendingRedemptions.Add(pendingTicket);
				SubSystem<UserAccountMgr>.Instance.SetPendingRedemptions(pendingRedemptions);
			}
		}

		State<Marketplace_BuyOfferFailed>.Instance.Configure(reason, true, receiptRejected);
		StateMachine.GotoState(State<Marketplace_BuyOfferFailed>.Instance);
	}

	void OnValidateCoinOfferReceiptSucceeded(bool serverHasMoreData)
	{
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestSucceeded -= OnValidateCoinOfferReceiptSucceeded;
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestFailed -= OnValidateCoinOfferReceiptFailed;

		StateMachine.GotoState(State<Marketplace_BuyOfferSucceeded>.Instance);
		// The ticket is no longer needed once the server has accepted the receipt.
		this.pendingTicket = null;
	}

	public override void ExitState (StateBase nextState)
	{
		base.ExitState (nextState);

		// The ticket comes from an asynchronous request, so discard it when leaving this state.
		this.pendingTicket = null;
	}
}
