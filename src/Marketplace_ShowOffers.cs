/*
 * Marketplace offers screen: localized labels whose text comes from delegates reading live
 * TransactionMgr and UserAccountMgr data, plus one LstCoinOfferItm row per current coin offer.
 * Buttons lead to the watch-ad and subscription states, and a row's buy button configures
 * Marketplace_BuyOffer with its offer first. A caller may call Configure with a needed-coins
 * amount before entering, which picks the announcer line; exit clears it. Entry plays sounds, logs
 * analytics and raises OnDataRefreshed on a later frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the coin-offer list; each label's delegate reads Data when evaluated rather than in
/// the constructor, so the texts follow whatever offer the row holds at that moment.
/// </summary>
public class LstCoinOfferItm : ItemList<CoinOffer, LstCoinOfferItm>.Item 
{
	public Label2 LblTitle;
	public Label2 LblCoinPayout;
	public Label2 LblPrice;
	public Label2 LblDealTag;
	public Btn BtnBuy;

	public LstCoinOfferItm()
	{
		LblTitle = new Label2(() => Data.OfferTitle);
		// Example: an OfferAmount of 500 turns the COINS_COUNT text's "{1}" into "500".
		LblCoinPayout = new Label2(() => Localize.GetText("COINS_COUNT").Replace("{1}", Data.OfferAmount.ToString()));
		// The price is looked up in TransactionMgr by OfferDescription, not by the title.
		LblPrice = new Label2(() => SubSystem<TransactionMgr>.Instance.GetProductDisplayPrice(Data.OfferDescription));
		BtnBuy = new Btn(new Label2(GetBuyText), OnBuyPressed);
	}

	void OnBuyPressed(Btn btn)
	{
		// Hands the row's offer to the screen singleton, which configures BuyOffer before
		// switching to it.
		State<Marketplace_ShowOffers>.Instance.ChooseBuyOffer(Data);
	}

	static string GetBuyText()
	{
		return Localize.GetText("BUY_BTN");
	}
}

public class Marketplace_ShowOffers : Common_Back<Marketplace_ShowOffers> 
{
	public Label2 LblTitle;
	public Label2 LblSubtitle;

	public Label2 LblOfferInfo;
	public Btn BtnSubscribe;
	public Label2 LblSubscribeInfo;
	public Label2 LblSubscribeBuyNow;
	public Label2 LblSubscribeCoinCost;

	public Btn BtnWatchAd;
	public Label2 LblWatchAdCoinRewardCount;
	public Label2 LblWatchAdInfo;
	public Label2 LblWatchAdGetNow;

	public Label2 LblOfferName;
	public Label2 LblPayout;
	public Label2 LblPrice;
	public Label2 LblSubscriptionStatus;
	public Label2 LblTotal;
	public Label2 LblCoinsCount;
	public Label2 LblEmptyOffersList;

	public ItemList<CoinOffer,LstCoinOfferItm> LstCoinOffers ;

	/// <summary>
	/// Set by Configure before entry; a nonzero value picks the buy-coins announcer line over the
	/// shop-opened one, and ExitState resets it so a later plain entry gets the default.
	/// </summary>
	protected uint coinsNeeded;
	protected StateBase returnState;

	/// <summary>
	/// True when TransactionMgr has a current subscription offer; this is not the user's own
	/// subscription, which LblSubscriptionStatus reads from UserAccountMgr.
	/// </summary>
	bool IsSubscriptionValid {
		get {
			return SubSystem<TransactionMgr>.Instance.CurrentSubscriptionOffer != null;
		}
	}

	bool AnyOffersAvailable {
		get {
			return this.AvailableCoinOffers.Count > 0;
		}
	}

	bool DailyAdRewardAvailable {
		get {
			return SubSystem<TransactionMgr>.Instance.AdBountyCoins > 0;
		}
	}

	public override void Init(StateMachine sm)
	{
		base.Init(sm);		
		LblTitle = new Label2(()=>{
			return Localize.GetText("MARKETPLACE_TITLE");
		});

		// A non-null Marketplace wording overrides everything; otherwise guests get the guest text
		// and others the subtitle with the username put into "{66}".
		LblSubtitle = new Label2(()=>{
			if(Marketplace.Instance.Wording != null)
				return Marketplace.Instance.Wording;
			if(SubSystem<UserAccountMgr>.Instance.IsGuest)
				return Localize.GetText("MARKETPLACE_SUBTITLE_GUEST");
			else
				return Localize.GetText("MARKETPLACE_SUBTITLE").Replace("{66}", SubSystem<UserAccountMgr>.Instance.Username);
		});

		// Empty without a receipt; with one, an invalid hash gives the invalid text, negative days
		// give expired, 0 or 1 day gives the "day or less" phrase, and more days nest the count.
		// Example: 5 days puts "5" into the days phrase's "{2}", and that phrase into the valid
		// text's "{1}".
		LblSubscriptionStatus = new Label2(()=>{
			if(SubSystem<UserAccountMgr>.Instance.HasSubscriptionReceipt)
			{
				if(SubSystem<UserAccountMgr>.Instance.IsSubscriptionHashValid)
				{
					int daysTillExpiration = SubSystem<UserAccountMgr>.Instance.SubscriptionDaysRemaining;
					if(daysTillExpiration < 0)
						return Localize.GetText("SUBSCRIPTION_STATUS_EXPIRED");					
					string statusText = Localize.GetText("SUBSCRIPTION_STATUS_VALID");
					if(daysTillExpiration <= 1)
						return statusText.Replace("{1}", Localize.GetText("SUBSCRIPTION_EXPERIATION_STATS_DAY_OR_LESS"));
					else
						return statusText.Replace("{1}", 
						                          Localize.GetText("SUBSCRIPTION_EXPERIATION_STATS_DAYS").Replace("{2}", daysTillExpiration.ToString()));
				}
				else
					return Localize.GetText("SUBSCRIPTION_STATUS_INVALID");
			}
			return "";
		});

		LblOfferInfo = new Label2(()=>{
			return Localize.GetText("MARKETPLACE_OFFER_INFO_DESC");
		});
		BtnSubscribe = new Btn(new Label2(()=>{			
			return ChooseSubscriptionBtnText();
		}),OnChooseSubscribe);

		LblSubscribeInfo = new Label2(()=>{
			return Localize.GetText("MARKETPLACE_SUBSCRIBE_INFO");					                          
		});
		
		LblSubscribeCoinCost = new Label2(()=>{
			return ChooseCoinCostText();
		});

		LblSubscribeBuyNow = new Label2(()=>{
			return Localize.GetText("MARKETPLACE_SUBSCRIBE_BUY_NOW");
		});

		BtnWatchAd = new Btn(new Label2(()=>{
			return Localize.GetText("MARKETPLACE_WATCH_AD_BTN");
		}),OnChooseWatchDailyAd);

		LblWatchAdCoinRewardCount = new Label2(()=>{
			return Localize.GetText("COINS_COUNT").Replace("{1}", SubSystem<TransactionMgr>.Instance.AdBountyCoins.ToString());
		});

		LblWatchAdInfo = new Label2(()=>{
			return Localize.GetText("MARKETPLACE_WATCH_AD_INFO");
		});

		LblWatchAdGetNow = new Label2(()=>{
			return Localize.GetText("MARKETPLACE_WATCH_AD_GET_NOW");
		});

		LblEmptyOffersList = new Label2(()=>{
			return ChooseNoOffersText();
		});

		LblOfferName = new Label2(()=>{
			return Localize.GetText("OFFER_NAME_LBL");
		});

		LblPayout = new Label2(()=>{
			return Localize.GetText("PAYOUT_LBL");
		});
		
		LblPrice= new Label2(()=>{
			return Localize.GetText("PRICE_LBL");
		});

		LblTotal = new Label2(()=>{
			return Localize.GetText("TOTAL_COINS");
		});

		LblCoinsCount = new Label2(()=>{			
			return Localize.GetText("COINS_COUNT").Replace("{1}", SubSystem<UserAccountMgr>.Instance.Coins.ToString());
		});

		LstCoinOffers = new ItemList<CoinOffer,LstCoinOfferItm>(()=>{
			return this.AvailableCoinOffers;
		}, null);
	}
	
	/// <summary>
	/// Without a current subscription offer the "{1}" placeholder becomes "?", so the button text
	/// never keeps the raw token.
	/// </summary>
	string ChooseSubscriptionBtnText()
	{
		string message = Localize.GetText("MARKETPLACE_SUBSCRIBE_BTN");
		string token = "{1}";
		return IsSubscriptionValid ? message.Replace(token, SubSystem<TransactionMgr>.Instance.SubcriptionOfferDays.ToString()) : message.Replace(token, "?");
	}

	string ChooseCoinCostText()
	{
		string message = Localize.GetText("COINS_COUNT");
		string token = "{1}";
		
		return IsSubscriptionValid ? message.Replace(token, SubSystem<TransactionMgr>.Instance.SubcriptionOfferCoinCost.ToString()): message.Replace(token, "?");
	}

	/// <summary>
	/// Empty while any offer exists, so this label only shows words when the list is empty.
	/// </summary>
	string ChooseNoOffersText()
	{
		if(AnyOffersAvailable)
			return string.Empty;

		return Localize.GetText("MARKETPLACE_NO_COIN_OFFERS");
	}

	protected override void OnBackPressed()
	{
		this.StateMachine.GotoState(State<Marketplace_Inactive>.Instance);
	}

	void OnChooseWatchDailyAd(Btn btn)
	{		
		this.StateMachine.GotoState(State<Marketplace_WatchAd>.Instance);
	}

	void OnChooseSubscribe(Btn btn)
	{
		this.StateMachine.GotoState(State<Marketplace_BuySubscription>.Instance);
	}

	public delegate void DataChangeEvent();
	/// <summary>
	/// Raised once per entry from UpdateOffers; listeners get no arguments and must pull fresh data
	/// themselves.
	/// </summary>
	public DataChangeEvent OnDataRefreshed;

	public void Configure(uint coinsNeeded)
	{
		this.coinsNeeded = coinsNeeded;
	}

	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		SoundCue awarded_coins = SubSystem<AudioMgr>.Instance.SFX.PopupOpen;
		awarded_coins.Play();
		
		if(coinsNeeded > 0)
		{
			AnnouncerCue announcerMsg = SubSystem<AudioMgr>.Instance.Announcer.ShopBuyCoins;
			announcerMsg.Play();
		}
		else
		{
			AnnouncerCue announcerMsg = SubSystem<AudioMgr>.Instance.Announcer.ShopOpened;
			announcerMsg.Play();
		}

		SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("Marketplace").SetEventAction("RequestGetOffersSucceeded").SetCustomDimension(1,SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
		this.StartCoroutine(UpdateOffers());
	}

	IEnumerator UpdateOffers()
	{
		// Yielding first makes the callback run on a later frame, after EnterState and the state
		// change have finished.
		yield return new WaitForSeconds(0.001f);

		if(OnDataRefreshed != null)
			OnDataRefreshed();
	}

	public override void ExitState(StateBase nextState)
	{
		this.coinsNeeded = 0;
		SoundCue popupClose = SubSystem<AudioMgr>.Instance.SFX.PopupClose;
		popupClose.Play();
		base.ExitState(nextState);
	}

	public void ChooseBuyOffer(CoinOffer offer)
	{
		// Configure comes first so BuyOffer already holds the offer when its EnterState runs.
		State<Marketplace_BuyOffer>.Instance.Configure(offer);
		this.StateMachine.GotoState(State<Marketplace_BuyOffer>.Instance);
	}

	/// <summary>
	/// Read on each access with no copy kept here, so rows and the empty-list text follow
	/// TransactionMgr's current list.
	/// </summary>
	List<CoinOffer> AvailableCoinOffers {
		get {
			return SubSystem<TransactionMgr>.Instance.CoinOffers;
		}
	}
}
