// The Marketplace machine (its own object): Marketplace_Inactive first (RequestOpenMarketplace starts
// only from there), the offers, purchases, subscription, rewarded ad and login waits, and the older
// in-market login and receipt states.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildMarketplace(Marketplace marketplace)
		{
			// Keep Marketplace_Inactive first, because RequestOpenMarketplace starts only from it.
			// The rest follows the flow: offers, pending validation, purchases, subscription,
			// rewarded ads, login waits, then the older in-market login and receipt states.
			AddStates(marketplace.transform,
				typeof(Marketplace_Inactive),
				typeof(Marketplace_GetOffers),
				typeof(Marketplace_GetOffersFailed),
				typeof(Marketplace_ValidatePending),
				typeof(Marketplace_ValidatePendingSucceeded),
				typeof(Marketplace_ValidatePendingFailed),
				typeof(Marketplace_ShowOffers),
				typeof(Marketplace_BuyOffer),
				typeof(Marketplace_BuyOfferSucceeded),
				typeof(Marketplace_BuyOfferFailed),
				typeof(Marketplace_BuyOfferUnavailable),
				typeof(Marketplace_StoreTransactionCanceled),
				typeof(Marketplace_BuySubscription),
				typeof(Marketplace_BuySubscriptionSucceeded),
				typeof(Marketplace_BuySubscriptionFailed),
				typeof(Marketplace_WatchAd),
				typeof(Marketplace_WatchAdFailed),
				typeof(Marketplace_VerifyAdWatched),
				typeof(Marketplace_VerifyAdWatchedSucceeded),
				typeof(Marketplace_VerifyAdWatchedFailed),
				typeof(Marketplace_RequireLogin),
				typeof(Marketplace_WaitForAccountSettings),
				typeof(Marketplace_Login),
				typeof(Marketplace_LoggingIn),
				typeof(Marketplace_LoginSucceeded),
				typeof(Marketplace_LoginFailed),
				typeof(Marketplace_RecoverPassword),
				typeof(Marketplace_NewAccount),
				typeof(Marketplace_CreatingAccount),
				typeof(Marketplace_CreateAccountSucceeded),
				typeof(Marketplace_CreateAccountFailed),
				typeof(Marketplace_VerifyReceipt),
				typeof(Marketplace_VerifyReceiptSucceeded),
				typeof(Marketplace_VerifyReceiptFailed));
		}
	}
}
