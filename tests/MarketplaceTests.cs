using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MarketplaceTests
	{
		/// <summary>Waits for the state, then presses its button.</summary>
		internal static void Tap(Program program, string state, string button, float seconds = 10f)
		{
			program.Until(state, seconds);
			program.Do("press " + state + "." + button);
		}

		/// <summary>As Tap, for a button that was pressed a moment ago or that cools down as its state is entered.</summary>
		internal static void TapAgain(Program program, string state, string button)
		{
			program.Until(state);
			program.Do("wait 0.3", "press " + state + "." + button);
		}

		/// <summary>From the start: a new account through the register path, in the main menu with 100 coins.</summary>
		internal static void Register(Program program, string name)
		{
			Tap(program, "SelectLanguage", "BtnOK");
			Tap(program, "SetupAccount_Options", "BtnNewAccount");
			CreateAccount(program, name);
			program.Until("MainMenu", 20);
		}

		static void CreateAccount(Program program, string name)
		{
			program.Until("AccountSettings_NewAccount");
			program.Do("type InptUsername " + name, "type InptEmailAddress " + name + "@example.com", "type InptChoosePassword secret12",
				"type InptConfirmPassword secret12", "press BtnRegister");
			Tap(program, "AccountSettings_CreateAccountVerifyAge", "BtnOldEnough");
			program.Until("AccountSettings_ShowTermsOfService");
			program.Do("press TglVerify", "press BtnAccept");
			program.Until("AccountSettings_ShowEndUserLicenceAgreement");
			program.Do("press TglVerify", "press BtnAccept");
			Tap(program, "AccountSettings_CreateAccountSucceeded", "BtnOK");
		}

		static Marketplace_ShowOffers Offers
		{
			get { return State<Marketplace_ShowOffers>.Instance; }
		}

		static string Coins
		{
			get { return Offers.LblCoinsCount.text; }
		}

		[Fact]
		public void AGuestSeesTheServersOffersAndIsSentToLogInBeforeBuying()
		{
			using (Program program = new Program(offline: false))
			{
				Tap(program, "SelectLanguage", "BtnOK");
				Tap(program, "SetupAccount_Options", "BtnPlayAsGuest");
				TapAgain(program, "AccountSettings_Guest", "BtnYes");
				Tap(program, "AccountSettings_GuestAccountVerifyAge", "BtnOldEnough");
				program.Until("AccountSettings_ShowGuestTermsOfService");
				program.Do("press TglVerify", "press BtnAccept");
				program.Until("AccountSettings_ShowGuestEndUserLicenceAgreement");
				program.Do("press TglVerify", "press BtnAccept");
				Tap(program, "MainMenu", "BtnMarketplace", 20);
				program.Until("Marketplace_ShowOffers");

				Assert.Equal(2, Offers.LstCoinOffers.Count);
				Assert.Equal("100 Coins", ((LstCoinOfferItm)Offers.LstCoinOffers.GetItem(0)).LblTitle.text);
				Assert.Equal("Subscribe for 30 days", Offers.BtnSubscribe.Label.text);
				Assert.Equal("500 Coins", Offers.LblSubscribeCoinCost.text);
				Assert.Equal("10 Coins", Offers.LblWatchAdCoinRewardCount.text);

				program.Do("press LstCoinOffers[0].BtnBuy");
				Tap(program, "Marketplace_RequireLogin", "BtnNewAccount");
				TapAgain(program, "AccountSettings_NewAccount", "BtnBack");
				TapAgain(program, "Marketplace_RequireLogin", "BtnNewAccount");
				program.Until("Marketplace_WaitForAccountSettings");
				CreateAccount(program, "bob_1");
				program.Until("Marketplace_StoreTransactionCanceled");
				Assert.False(SubSystem<UserAccountMgr>.Instance.IsGuest);
			}
		}

		[Fact]
		public void TheStoreCancelsACoinPurchaseAndWithoutAConnectionOkClosesTheStore()
		{
			using (Program program = new Program(offline: false))
			try
			{
				Register(program, "ann_1");
				Tap(program, "MainMenu", "BtnMarketplace");
				program.Until("Marketplace_ShowOffers");
				program.Do("press LstCoinOffers[0].BtnBuy");
				Tap(program, "Marketplace_StoreTransactionCanceled", "BtnOK");
				program.Until("Marketplace_ShowOffers");
				Assert.Equal("100 Coins", Coins);

				bool closed = false;
				Marketplace.Instance.OnMarketplaceClosed += () => closed = true;
				Tap(program, "Marketplace_ShowOffers", "BtnBack");
				Assert.True(closed);

				Application.internetReachability = NetworkReachability.NotReachable;
				TapAgain(program, "MainMenu", "BtnMarketplace");
				Tap(program, "Marketplace_GetOffersFailed", "BtnOK");
				Assert.True(State<Marketplace_Inactive>.Instance.IsActive);
			}
			finally
			{
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		[Fact]
		public void APaidReceiptIsValidatedByTheServerAndCreditedOnlyOnce()
		{
			using (Program program = new Program(offline: false))
			{
				Register(program, "ann_1");
				Tap(program, "MainMenu", "BtnMarketplace");
				program.Until("Marketplace_ShowOffers");
				Unibiller.PayNextPurchaseForTest("receipt-1");
				program.Do("press LstCoinOffers[0].BtnBuy");
				Tap(program, "Marketplace_BuyOfferSucceeded", "BtnCancel");
				program.Until("Marketplace_ShowOffers");
				Assert.Equal("200 Coins", Coins);

				Unibiller.PayNextPurchaseForTest("receipt-1");
				program.Do("wait 0.3", "press LstCoinOffers[0].BtnBuy");
				program.Until("Marketplace_BuyOfferFailed");
				Assert.Equal("The receipt is not valid.", State<Marketplace_BuyOfferFailed>.Instance.LblMessage.text);
				Assert.Equal("200 Coins", Coins);
				Assert.Empty(SubSystem<UserAccountMgr>.Instance.GetPendingRedemptions());
			}
		}

		[Fact]
		public void AReceiptThatCouldNotBeValidatedIsKeptAndRedeemedAtTheNextOpening()
		{
			using (Program program = new Program(offline: false))
			try
			{
				Register(program, "ann_1");
				Tap(program, "MainMenu", "BtnMarketplace");
				program.Until("Marketplace_ShowOffers");
				Application.internetReachability = NetworkReachability.NotReachable;
				Unibiller.PayNextPurchaseForTest("receipt-2");
				program.Do("press LstCoinOffers[0].BtnBuy");
				Tap(program, "Marketplace_BuyOfferFailed", "BtnOK");
				Tap(program, "Marketplace_ShowOffers", "BtnBack");
				Assert.Equal("100 Coins", Coins);
				Assert.Single(SubSystem<UserAccountMgr>.Instance.GetPendingRedemptions());

				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				TapAgain(program, "MainMenu", "BtnMarketplace");
				Tap(program, "Marketplace_ValidatePendingSucceeded", "BtnOK");
				program.Until("Marketplace_ShowOffers");
				Assert.Equal("200 Coins", Coins);
				Assert.Empty(SubSystem<UserAccountMgr>.Instance.GetPendingRedemptions());
			}
			finally
			{
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		[Fact]
		public void APendingReceiptNoPurchasePaidForIsRefusedAndCreditsNothing()
		{
			using (Program program = new Program(offline: false))
			{
				Register(program, "ann_1");
				SubSystem<UserAccountMgr>.Instance.SetPendingRedemptions(new List<OfferRedemptionTicket>
				{
					new OfferRedemptionTicket(OfferRedemptionTicket.OfferType.CoinOffer, "coins_500", "made-up-receipt-42")
				});
				Tap(program, "MainMenu", "BtnMarketplace");
				program.Until("Marketplace_ValidatePendingFailed");
				Assert.Equal("100 Coins", Coins);
				Assert.Empty(SubSystem<UserAccountMgr>.Instance.GetPendingRedemptions());
			}
		}

		[Fact]
		public void TheSubscriptionIsRefusedWithoutEnoughCoinsAndWithThemEndsTheAds()
		{
			using (Program program = new Program(offline: false))
			{
				Register(program, "ann_1");
				AndroidAdMobController adMob = SA_Singleton<AndroidAdMobController>.Instance;
				Assert.Equal(1, adMob.BannersOnScreen);
				Tap(program, "MainMenu", "BtnMarketplace");
				Tap(program, "Marketplace_ShowOffers", "BtnSubscribe");
				program.Until("Marketplace_BuySubscriptionFailed");
				Assert.Equal("You do not have enough coins.", State<Marketplace_BuySubscriptionFailed>.Instance.LblMessage.text);
				Tap(program, "Marketplace_BuySubscriptionFailed", "BtnOK");
				program.Until("Marketplace_ShowOffers");
				Assert.Equal("100 Coins", Coins);

				Unibiller.PayNextPurchaseForTest("receipt-3");
				program.Do("press LstCoinOffers[1].BtnBuy");
				Tap(program, "Marketplace_BuyOfferSucceeded", "BtnCancel");
				TapAgain(program, "Marketplace_ShowOffers", "BtnSubscribe");
				program.Until("Marketplace_BuySubscriptionSucceeded");
				Assert.EndsWith("30 days left.", State<Marketplace_BuySubscriptionSucceeded>.Instance.LblMessage.text);
				Tap(program, "Marketplace_BuySubscriptionSucceeded", "BtnCancel");
				program.Until("Marketplace_ShowOffers");
				Assert.Equal("100 Coins", Coins);
				Assert.EndsWith("30 days left.", Offers.LblSubscriptionStatus.text);

				Tap(program, "Marketplace_ShowOffers", "BtnBack");
				Tap(program, "MainMenu", "BtnUpdate");
				program.Until("AutoUpdate");
				program.Until("MainMenu", 20);
				Assert.Equal(0, adMob.BannersOnScreen);
			}
		}

		[Fact]
		public void AnInMobiBannerPlacedAtTheMainMenuIsShownThere()
		{
			string serverData = OlderFlowsTests.ServerDataWith(catalog =>
			{
				XElement placement = catalog.Element("Ads").Element("AdPlacement");
				placement.SetAttributeValue("Type", "InMobiBannerBottomCenter");
				placement.SetAttributeValue("BannerSize", "Banner320x50");
			});
			using (Program program = new Program(offline: false, serverData: serverData))
			{
				int banners = 0;
				InMobiAndroidManager.onBannerRequestSucceededEvent += () => banners++;
				Register(program, "ann_1");
				Assert.True(program.RunUntil(() => banners == 1, 2));
			}
		}

		[Fact]
		public void AWatchedAdIsVerifiedAndCreditedUntilTheDailyQuotaIsUsedUp()
		{
			using (Program program = new Program(offline: false))
			{
				Register(program, "ann_1");
				Tap(program, "MainMenu", "BtnMarketplace");
				for (int i = 0; i < 5; i++)
				{
					Tap(program, "Marketplace_ShowOffers", "BtnWatchAd");
					Tap(program, "Marketplace_VerifyAdWatchedSucceeded", "BtnOK");
				}
				program.Until("Marketplace_ShowOffers");
				Assert.Equal("150 Coins", Coins);

				Tap(program, "Marketplace_ShowOffers", "BtnWatchAd");
				program.Until("Marketplace_WatchAdFailed");
				Assert.Equal("You have watched all the videos for today.", State<Marketplace_WatchAdFailed>.Instance.LblMessage.text);
				Tap(program, "Marketplace_WatchAdFailed", "BtnOK");
				Assert.True(Offers.IsActive);
				Assert.Equal("150 Coins", Coins);
			}
		}
	}
}
