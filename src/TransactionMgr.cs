/*
 * Handles store work for one manager. Initialization binds four web requests to it. The offer-sync
 * request parses a server XML reply into the manager's coin offers, subscription offer,
 * subscription days, coin cost and ad-bounty coins. Its PrepareHighScore hook clears earlier
 * offers through ResetOffers. BuyConsumable attaches success, cancel and failure handlers to
 * Unibiller and then starts the purchase; on success it logs item and transaction analytics before
 * raising the manager's own event. Callers read the offers through properties, and CoinOffers
 * hands out a copy of the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


// responsible for completing transactions involving the store: buying songs,
// subscriptions and consumables, and syncing the marketplace offers.
#region Transaction Manager

public class TransactionMgr : SubSystem<TransactionMgr>
{
	#region Delegates

    /// <summary>
    /// The success callback receives the purchased item; the cancel and failure callbacks carry no
    /// data.
    /// </summary>
    public delegate void BuyConsumableSucceededEvent(PurchasableItem item);
    public delegate void BuyConsumableCancledEvent();
    public delegate void BuyConsumableFailedEvent();

	#endregion

	#region Events

    // when a consumable was purchased  
    public BuyConsumableSucceededEvent OnBuyConsumableSucceeded;
        
    // when a consumable purchase was canceled by the player
    public BuyConsumableCancledEvent OnBuyConsumableCanceled;
        
    // when a consumable purchase failed
    public BuyConsumableFailedEvent OnBuyConsumableFailed;

    // when for some reason a consumable purchase is not possible
    public BuyConsumableUnavailableEvent OnBuyConsumableUnavailable;

	#endregion

	#region Web Requests

	// buy a song
    public BuySongWebRequest BuySongRequest = new BuySongWebRequest();

    // buy a subscription
    public BuySubscriptionWebRequest BuySubscriptionRequest = new BuySubscriptionWebRequest();

    // validate the receipt of a coin offer
    public ValidateCoinOfferReceiptWebRequest ValidateCoinOfferReceiptRequest = new ValidateCoinOfferReceiptWebRequest();

    // get the latest offers
    public SyncMarketplaceOffersWebRequest SyncMarketplaceOffersRequest = new SyncMarketplaceOffersWebRequest();

	#endregion

	#region Initialization

    // initialize transaction manager
    protected override void OnInitialized()
    {
        base.OnInitialized();
		// Each request keeps the manager passed here, so Init must run before any request is
		// executed; the sync request would otherwise have a null owner when it resets or fills
		// offers.
		SyncMarketplaceOffersRequest.Init( this );
        BuySongRequest.Init(this);
        ValidateCoinOfferReceiptRequest.Init(this);
        BuySubscriptionRequest.Init(this);
    }

    /// <summary>
    /// Supplies this component to the SubSystem base as its instance.
    /// </summary>
    protected override TransactionMgr GetInstance()
    {
        return this;
    }

	#endregion

	#region Internal State

    /// <summary>
    /// Filled only by the sync request's parser and emptied by ResetOffers.
    /// </summary>
    protected List<CoinOffer> coinOffers = new List<CoinOffer>();
    // returns a copy of the current offers
    public List<CoinOffer> CoinOffers { get { return new List<CoinOffer>(coinOffers); } }

	#endregion

	#region Helper Functions

	// gets the display price of a given pId from the store
    public string GetProductDisplayPrice
        (string productId)
    {
        // Yields "?" when the id is unknown to the store or has no localized price string.
        var itm = Unibiller.GetPurchasableItemById(productId);
        if (itm != null && !string.IsNullOrEmpty(itm.localizedPriceString))
            return itm.localizedPriceString;
        return "?";
    }

    // clears all offers before they are synced again
    protected void ResetOffers()
    {
        // The subscription offer falls back to the holder's default rather than null;
        // SubcriptionOfferDays and SubcriptionOfferCoinCost are not touched here and keep their
        // last parsed values.
        subscriptionOffer = Game.SubscriptionOfferHolder.SubscriptionOffer;
        adBountyCoins = 0;
        coinOffers.Clear();
    }
	#endregion

	#region marketplace offers

    /// <summary>
    /// Being nested, this request can write the manager's protected offer fields through owner.
    /// </summary>
    public class SyncMarketplaceOffersWebRequest : WebRequest
    {
        public enum SyncMarketplaceOffersFailedReason
        {
            Aborted = 1,                 //!< Aborted before operation could be performed
            NoConnection = 2,            //!< Connection to server was allready interrupted
            NoServer = 3,                //!< Couldn't reach server
            ServerClosed = 4,            //!< Server resetted while request was ongoing
            ServerDatabase = 5,          //!< Server couldn't conncect to its database
            ServerFormat = 6,            //!< Server data received was malformed
            InvalidParameters = 7,       //!< Client request was deemed invalid
            SessionInvalid = 8,          //!< Client session is no longer valid, user has to reauthenticate
			ClientUpdateRequired = 9,	 //!< Client needs to be updated in order to obtain/redeem offers

			/// <summary>
			/// NoAvalibleOffers (13) is what ParseResponse returns when nothing usable was parsed.
			/// </summary>
			Unknown = 12,
			NoAvalibleOffers = 13	     //!< There are not avaliable offers right now
        }

		protected TransactionMgr owner;

		public override void Init(EnhancedMonoBehavior behavior)
		{
			base.Init(behavior);
			// The as cast leaves owner null if the behavior is not a TransactionMgr.
			owner = behavior as TransactionMgr;
		}

		protected override void SetupErrors()
        {
            base.SetupErrors();
            // Maps code 13 to the text key OFFER_NOT_AVAILABLE.
            RegisterError((int)SyncMarketplaceOffersFailedReason.NoAvalibleOffers, "OFFER_NOT_AVAILABLE");
        }

        public void Execute()
        {
            var urlAction = ConnectionMgr.Instance.UrlRequestAction("sync_marketplace_offers");
            Start(urlAction, Game.StringHolder.Text);
        }

        protected override int PrepareHighScore()
        {
			// Clears the previous offers so a fresh reply fully replaces them.
			owner.ResetOffers();
            return base.PrepareHighScore();
        }

        protected override int ParseResponse(DbXmlReader xml)
        {
            // Set only by a coin offer, a subscription offer or a successfully parsed ad bounty;
            // days or coin cost alone do not count.
            bool addedRecords = false;
            if (xml.tagName.IsEqual("MarketplaceOffers"))
            {
                if (xml.isOpeningTag)
                {
                    while (xml.Read("MarketplaceOffers"))
                    {
						if(xml.tagName.IsEqual("CoinOffer") && xml.isOpeningTag)
						{
							// update db
							var record = DbRecord<DbCoinOffer>.Table.UpdateRecord(xml, new TimeStamp(false));

							// if this record was new
							// and it is a unique offer, add it to our local list
							if (record != null && !owner.coinOffers.Exists( x => x.OfferCode.IsEqual(record.Id)))
							{
								// add offer
								var link = new DbRecordLink<DbCoinOffer>();
								link.Id = record.Id;
								// The link looks the record up by Id; when the lookup yields
								// nothing, no offer is added.
								if (link.record != null)
								{
									var offer = new CoinOffer();
									offer.Init(link);
									owner.coinOffers.Add(offer);
									addedRecords = true;
								}
							}
						}
						else if(xml.tagName.IsEqual("SubscriptionOffer") && xml.isOpeningTag)
						{
							// A later SubscriptionOffer element replaces an earlier one.
							owner.subscriptionOffer = new SubcriptionOffer(xml.content);
							addedRecords = true;
						}
						else if(xml.tagName.IsEqual("SubscriptionOfferDays") && xml.isOpeningTag)
						{
							try 
							{
								// Convert.ToUInt32 throws on text such as "abc" (FormatException)
								// or "-5" (OverflowException); the catch then stores 0.
								owner.SubcriptionOfferDays = Convert.ToUInt32(xml.content);
							}
							catch
							{
								owner.SubcriptionOfferDays = 0;
							}
						}
						else if(xml.tagName.IsEqual("SubscriptionOfferCoinCost") && xml.isOpeningTag)
						{
							try 
							{
								owner.SubcriptionOfferCoinCost = Convert.ToUInt32(xml.content);
							}
							catch
							{
								owner.SubcriptionOfferCoinCost = 0;
							}
						}
						else if(xml.tagName.IsEqual("AdBountyOffer") && xml.isOpeningTag)
						{
							try
							{
								// A parsed value of "0" still counts as an added record.
								owner.adBountyCoins = Convert.ToUInt32(xml.content);
								addedRecords = true;
							}
							catch
							{
								owner.adBountyCoins = 0;
							}
						}
                    }
                }
            }

            // Succeeded when anything counted, otherwise the NoAvalibleOffers code.
            return (addedRecords) ? WebRequest.Succeeded : (int)SyncMarketplaceOffersFailedReason.NoAvalibleOffers;
        }
    }

	#endregion	


	#region Subscriptions

	protected SubcriptionOffer subscriptionOffer;
	private uint SubcriptionOfferDays_ = 0;
	private uint SubcriptionOfferCoinCost_ = 0;

    public SubcriptionOffer CurrentSubscriptionOffer { get { return subscriptionOffer; } }
	/// <summary>
	/// The setters are protected, so only the manager and its nested request assign these values.
	/// </summary>
	public uint SubcriptionOfferDays { get { return SubcriptionOfferDays_; } protected set { SubcriptionOfferDays_ = value; } }
	public uint SubcriptionOfferCoinCost { get { return SubcriptionOfferCoinCost_; } protected set { SubcriptionOfferCoinCost_ = value; } }


	#endregion

	#region Ad Bounty

	protected uint adBountyCoins = 0;
	public uint AdBountyCoins { get { return adBountyCoins; } }	

	#endregion

	#region BuyConsumable

    public delegate void BuyConsumableUnavailableEvent();

    /// <summary>
    /// Only consumable items are bought; an unknown id or another purchase type falls through to
    /// the unavailable event.
    /// </summary>
    public void BuyConsumable(string productId)
    {
        var item = Unibiller.GetPurchasableItemById(productId);
        if(item != null)
        {
            if(item.PurchaseType == PurchaseType.Consumable)
            {
                Unibiller.onPurchaseComplete += (PurchasableItem itm) => 
                    {
                        double realCurrencyPurchased;
                        try
                        {
                            // Revenue comes from the captured item, not the itm passed to the
                            // handler; a value that fails to convert is logged as 0.
                            realCurrencyPurchased = Convert.ToDouble(item.priceInLocalCurrency);
                        }
                        catch (System.Exception)
                        {
                            realCurrencyPurchased = 0.0f;
                        }

                        // Logs one unit under the Coins category, with the user id as custom
                        // dimension 1 and the store receipt as transaction id.
                        AnalyticsMgr.Instance.LogItem(new ItemHitBuilder()
                                      .SetTransactionID(item.receipt)
                                      .SetName(item.name)
                                      .SetSKU(item.LocalId)
                                      .SetCategory("Coins")        
                                      .SetPrice(realCurrencyPurchased)
                                      .SetQuantity(1)    
                                      .SetCurrencyCode(item.isoCurrencySymbol)
                                      .SetCustomDimension(1, UserAccountMgr.Instance.UserId.ToString())
                                      );

                        // Revenue equals the item price, with tax and shipping fixed at 0.
                        AnalyticsMgr.Instance.LogTransaction(new TransactionHitBuilder()
                                      .SetTransactionID(item.receipt)
                                      .SetAffiliation("In-Game Shop")
                                      .SetRevenue(realCurrencyPurchased)
                                      .SetTax(0)
                                      .SetShipping(0)
                                      .SetCurrencyCode(item.isoCurrencySymbol)
                                      .SetCustomDimension(1, UserAccountMgr.Instance.UserId.ToString())
                                      );
                        if (OnBuyConsumableSucceeded != null)
                            OnBuyConsumableSucceeded(itm);
                    };
                Unibiller.onPurchaseCancelled += (PurchasableItem itm) => { if (OnBuyConsumableCanceled != null) OnBuyConsumableCanceled(); };
                Unibiller.onPurchaseFailed += (PurchasableItem itm) => 
                {
					if (OnBuyConsumableFailed != null)
						OnBuyConsumableFailed();
                };
                // The outcome arrives later through the Unibiller events attached above.
                Unibiller.initiatePurchase(item);
				// Returning here keeps the unavailable event from firing after a purchase has
				// started.
				return;
            }
        }

        if (OnBuyConsumableUnavailable != null)
            OnBuyConsumableUnavailable();
    }

	#endregion
};

#endregion
