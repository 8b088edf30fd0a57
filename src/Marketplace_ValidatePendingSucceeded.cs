/*
 * Summary popup shown after at least one pending receipt validated; OK returns to the offers
 * screen.
 */
using System;

public class Marketplace_ValidatePendingSucceeded : Common_ErrorBase<Marketplace_ValidatePendingSucceeded>
{
	int awarded, pending, rejected;
	public void Configure(int awarded, int pending, int rejected)
	{
		this.awarded = awarded;
		this.pending = pending;
		this.rejected = rejected;
	}

	protected override string GetTitleText()
	{
		return Localize.GetText("VALIDATE_PENDING_RECEIPTS_SUCCEEDED_TITLE");
	}
	
	protected override string GetMessageText()
	{
		// The partial message is used when any ticket was kept or dropped; Configure(2, 0, 0)
		// instead gives the all-succeeded text with "{1}" as "2".
		if(this.pending > 0 || this.rejected > 0)
			return Localize.GetText("VALIDATE_SOME_PENDING_RECEIPTS_SUCCEEDED_MSG").Replace("{1}",awarded.ToString()).Replace("{2}",pending.ToString()).Replace("{3}",rejected.ToString());
		else
			return Localize.GetText("VALIDATE_ALL_PENDING_RECEIPTS_SUCCEEDED_MSG").Replace("{1}",awarded.ToString());
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		this.StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
	}
}
