/*
 * Confirmation dialog shown after a subscription is bought. Its message combines the username with
 * a sentence about how long the subscription lasts. Done closes the marketplace, and the other
 * button returns to the offers list.
 */
using UnityEngine;

public class Marketplace_BuySubscriptionSucceeded : Common_ConfirmDialogBase<Marketplace_BuySubscriptionSucceeded>
{
	public Marketplace_BuySubscriptionSucceeded() : base() {}
	
	/// <summary>
	/// Title
	/// </summary>
	protected override string GetTitleText()
	{
		return Localize.GetText("OFFER_SUBSCRIPTION_TRANSACTION_SUCCEEDED_TITLE");
	}
	
	/// <summary>
	/// Message
	/// </summary>
	protected override string GetMessageText()
	{
		// Example: a count of 1 or less, including 0 or a negative number, uses the fixed
		// day-or-less sentence; a count of 7 uses the plural sentence with {2} replaced by 7.
		int daysRemaining = SubSystem<UserAccountMgr>.Instance.SubscriptionDaysRemaining;

		string rewardTimeRemainingSentence = string.Empty;

		if (daysRemaining <= 1)
		{
			rewardTimeRemainingSentence = Localize.GetText("SUBSCRIPTION_EXPERIATION_STATS_DAY_OR_LESS");
		}
		else
		{
			rewardTimeRemainingSentence = Localize.GetText("SUBSCRIPTION_EXPERIATION_STATS_DAYS").Replace("{2}", daysRemaining.ToString());
		}

		// {66} is replaced by the username first, then {x} is replaced by the day sentence built
		// above.
		return Localize.GetText("OFFER_SUBSCRIPTION_TRANSACTION_SUCCEEDED_MSG").Replace("{66}", SubSystem<UserAccountMgr>.Instance.Username).Replace("{x}", rewardTimeRemainingSentence);
	}
	
	/// <summary>
	/// Button
	/// </summary>
	protected override string GetOkButtonText()
	{
		return Localize.GetText ("DONE_BTN");
	}	
	
	/// <summary>
	/// Button
	/// </summary>
	protected override string GetCancelButtonText()
	{
		return Localize.GetText ("MARKETPLACE_BTN");
	}
	
	public override void EnterState(StateBase priorState)
	{
		base.EnterState (priorState);
		
		SubSystem<AudioMgr>.Instance.Announcer.TransactionAccepted.Play();
		
		SubSystem<AudioMgr>.Instance.SFX.CoinsUsed.Play();

		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
		                          .SetEventCategory("Marketplace")
		                          .SetEventAction ("RequestSubscriptionOfferSucceeded")
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
		                          );
	}
	
	//
	// Back
	//
	protected override void OnOkConfirmed()
	{
		StateMachine.GotoState(State<Marketplace_Inactive>.Instance);
	}
	
	protected override void OnCancelConfirmed ()
	{
		StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
	}
}
