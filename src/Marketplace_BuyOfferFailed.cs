using UnityEngine;

public class Marketplace_BuyOfferFailed : Common_ErrorBase<Marketplace_BuyOfferFailed> 
{
	private bool receiptInvalid;
	private bool receiptRejected;

	public Marketplace_BuyOfferFailed() : base() {}

	/// <summary>
	/// Continue
	/// </summary>

		protected override void ProcessOkPress()
	{
		base.ProcessOkPress();
		StateMachine.GotoState(State<Marketplace_ShowOffers>.Instance);
	}

	public void Configure(string reasonKey, bool receiptValidationError, bool receiptRejected = false)
	{
		this.receiptInvalid = receiptValidationError;
		this.receiptRejected = receiptRejected;

		base.Configure("BUY_OFFER_FAILED_TITLE", reasonKey);
	}

	public override void EnterState(StateBase priorState)
	{
		base.EnterState (priorState);
		
		SubSystem<AudioMgr>.Instance.Announcer.TransactionDenied.Play();
		SubSystem<AudioMgr>.Instance.SFX.CoinsError.Play();

		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder()
			.SetEventCategory("Marketplace")
			    .SetEventAction ("RequestBuyOfferFailed")
			    .SetEventLabel (messageKey)
			    .SetEventValue (0)
			.SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString())
			);
	}

	public override void ExitState (StateBase nextState)
	{
		this.receiptInvalid = false;
		this.receiptRejected = false;
		
		base.ExitState (nextState);
	}

	protected override string GetMessageText()
	{
		string appStoreToBlameKey = "APP_STORE_GENERIC";

#if UNITY_IOS
		appStoreToBlameKey = Constant.BILLING_STORE_APPLE_MSG_PARAM;
#elif UNITY_ANDROID
		appStoreToBlameKey = "APP_STORE_GOOGLE_PLAY";
#endif

		if (receiptInvalid)
		{
			if (receiptRejected)
			{
				return base.GetMessageText ().Replace ("{1}", Localize.GetText(appStoreToBlameKey));
			}
		}
		return base.GetMessageText () + 
			(
				(receiptInvalid) ? 
				    Localize.GetText("BUY_RECEIPT_VALIDATION_ERROR_MSG").Replace("{1}", Localize.GetText(appStoreToBlameKey)) : 
				    Localize.GetText("BUY_OFFER_NO_RECEIPT_MSG").Replace("{1}", Localize.GetText(appStoreToBlameKey))
			);
	}
}
