/*
 * Validates stored purchase tickets with the server one at a time: EnterState hooks the request
 * events and loads the pending list, then each Update with no ticket in flight sends the next one.
 * The handlers clear the ticket so the following frame continues. Once the queue is drained, the
 * tickets still owed are saved as the new pending list and a success or failure summary is shown;
 * with nothing pending, entry goes straight to the offers screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Marketplace_ValidatePending : State<Marketplace_ValidatePending> 
{
	List<OfferRedemptionTicket> pending;
	/// <summary>
	/// Tickets kept for a later retry, namely non-coin tickets and failures other than an invalid
	/// receipt; saved back as pending at the end.
	/// </summary>
	List<OfferRedemptionTicket> rejected = new List<OfferRedemptionTicket>();
	/// <summary>
	/// Non-null while a request is in flight; Update waits until a handler clears it.
	/// </summary>
	OfferRedemptionTicket ticket ;
	int validatedCount;
	int rejectedCount;
	bool atLeastOneSucceeded;
	
	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestSucceeded+= ValidateSucceeded;
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestFailed += ValidateFailed;
		validatedCount = 0;
		rejectedCount = 0;
		rejected = new List<OfferRedemptionTicket>();
		atLeastOneSucceeded = false;
		pending = SubSystem<UserAccountMgr>.Instance.GetPendingRedemptions();
		if(pending != null && pending.Count > 0)
		{
			SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("Marketplace").SetEventAction("ValidatePending").SetEventValue(pending.Count)
			                                          .SetCustomDimension(1,SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		}
		else
			StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
		
	}

	void ValidateFailed(int error, string msg, bool needsRefresh)
	{
		// An invalid receipt is dropped and only counted; any other error keeps the ticket for
		// retry.
		if(error != (int)ValidateCoinOfferReceiptWebRequest.ValidateBuyCoinOfferFailedReason.InvalidReceipt)
			rejected.Add(ticket);
		else
			rejectedCount ++;
		ticket = null;
	}
	
	void ValidateSucceeded(bool y)
	{		
		ticket = null;
		validatedCount++;
	}

	protected override void Update()
	{
		base.Update();
		if(ticket == null)
		{
			if(pending != null && pending.Count > 0)
			{
				ticket = pending[0];
				pending.RemoveAt(0);
				if(ticket.Type == OfferRedemptionTicket.OfferType.CoinOffer)
				{
					SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.Execute(ticket.ProductId, ticket.Receipt);
				}
				else
				{
					rejected.Add(ticket);
					ticket = null;
				}
			}
			else
			{
				SubSystem<UserAccountMgr>.Instance.SetPendingRedemptions(rejected);				

				// Example: one valid, one invalid and one otherwise failed ticket give
				// Configure(1, 1, 1); with no valid ticket only the kept count reaches the failure
				// screen.
				if(validatedCount > 0)
				{
					State<Marketplace_ValidatePendingSucceeded>.Instance.Configure(validatedCount, rejected.Count, rejectedCount);
					StateMachine.GotoState(State<Marketplace_ValidatePendingSucceeded>.Instance);
				}				
				else
				{	
					State<Marketplace_ValidatePendingFailed>.Instance.Configure(rejected.Count);
					StateMachine.GotoState(State<Marketplace_ValidatePendingFailed>.Instance);
				}

			}
			
		}
	}

	public override void ExitState(StateBase nextState)
	{
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestSucceeded -= ValidateSucceeded;
		SubSystem<TransactionMgr>.Instance.ValidateCoinOfferReceiptRequest.OnRequestFailed -= ValidateFailed;
		base.ExitState(nextState);
	}
}
