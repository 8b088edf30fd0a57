/*
 * Confirmation dialog shown after a coin offer is bought. On entry it plays the success sounds and
 * logs an analytics event, and its message is filled with the current username. Done closes the
 * marketplace by going to the inactive state, while the second button returns to the offers list
 * so the player can buy again.
 */
using UnityEngine;

public class Marketplace_BuyOfferSucceeded : Common_ConfirmDialogBase<Marketplace_BuyOfferSucceeded>
{
	public Marketplace_BuyOfferSucceeded() : base() {}

	/// <summary>
	/// Title
	/// </summary>
	protected override string GetTitleText()
	{
		return Localize.GetText("OFFER_TRANSACTION_SUCCEEDED_TITLE");
	}
	
	/// <summary>
	/// Message
	/// </summary>
	protected override string GetMessageText()
	{
		// The localized text is expected to hold a {66} placeholder for the username; if it has
		// none, Replace returns the text unchanged.
		return Localize.GetText("OFFER_TRANSACTION_SUCCEEDED_MSG").Replace("{66}", SubSystem<UserAccountMgr>.Instance.Username);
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
		
		SubSystem<AudioMgr>.Instance.SFX.CoinsGet.Play();
		
		SubSystem<AudioMgr>.Instance.Announcer.TransactionAccepted.Play();

		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
		                           .SetEventCategory("Marketplace")
		                           .SetEventAction ("RequestBuyOfferSucceeded")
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
