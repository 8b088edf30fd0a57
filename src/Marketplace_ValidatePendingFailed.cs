/*
 * Error popup shown when no pending receipt validated; Configure sets the count put into the
 * message's "{pending}" placeholder, and OK returns to the offers screen.
 */
using System;

public class Marketplace_ValidatePendingFailed : Common_ErrorBase<Marketplace_ValidatePendingFailed>
{
	int pending;
	public void Configure(int pending)
	{
		this.pending = pending;
	}

	protected override string GetTitleText()
	{
		return Localize.GetText("VALIDATE_PENDING_RECEIPTS_FAILED_TITLE");
	}
	
	protected override string GetMessageText()
	{
		return Localize.GetText("VALIDATE_ALL_PENDING_RECEIPTS_FAILED_MSG").Replace("{pending}",pending.ToString());
	}

	protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		this.StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
	}

}
