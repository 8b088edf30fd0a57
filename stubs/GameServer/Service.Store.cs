// Stand-in for the game's server: the marketplace (offers, buying songs and subscriptions with coins,
// crediting store receipts, the ad bounty, the ad placements).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	sealed partial class Service
	{
		/// <summary>sync_marketplace_offers: the coin offers, the subscription offer and the ad bounty of the catalog.</summary>
		Response SyncMarketplaceOffers(Query q)
		{
			Xml x = new Xml().Open("MarketplaceOffers");
			foreach (CoinOfferEntry o in m_Catalog.CoinOffers)
			{
				x.CoinOffer(o);
			}
			x.El("SubscriptionOffer", m_Catalog.SubscriptionProductId).El("SubscriptionOfferDays", m_Catalog.SubscriptionDays);
			x.El("SubscriptionOfferCoinCost", m_Catalog.SubscriptionCoinCost).El("AdBountyOffer", m_Catalog.AdBountyCoins);
			return Ok(x.Close("MarketplaceOffers"));
		}

		/// <summary>The &lt;Ads&gt; element of sync_info: the catalog's ad placements.</summary>
		Xml Ads(Xml x)
		{
			x.Open("Ads");
			foreach (KeyValuePair<string, string>[] placement in m_Catalog.AdPlacements)
			{
				x.Open("AdPlacement");
				foreach (KeyValuePair<string, string> setting in placement)
				{
					x.El(setting.Key, setting.Value);
				}
				x.Close("AdPlacement");
			}
			return x.Close("Ads");
		}

		/// <summary>buy_song: &amp;song=FileName UA; pays the song's cost in coins and answers its receipt, md5(FileName + UserId).</summary>
		Response BuySong(Query q)
		{
			Account a = Session(q);
			SongEntry s = FindSong(q);
			if (s == null || (s.ContentType != Premium && s.ContentType != EarlyAccessPremium))
			{
				throw new Failure("ITEM_NOT_AVALIABLE");
			}
			if (a.OwnedSongs.Contains(s.Id))
			{
				throw new Failure("ALREADY_OWNED");
			}
			if (a.Coins < s.Cost)
			{
				throw new Failure("INSUFFICIENT_FUNDS");
			}
			a.Coins -= s.Cost;
			a.OwnedSongs.Add(s.Id);
			return Ok(new Xml().El("Receipt", SongReceipt(s, a)).UserPlatformStats(a));
		}

		/// <summary>buy_subscription: UA &amp;offer_id=product id; pays the offer's coin cost and extends the subscription.</summary>
		Response BuySubscription(Query q)
		{
			Account a = Session(q);
			if (q["offer_id"] != m_Catalog.SubscriptionProductId)
			{
				throw new Failure("OFFER_NOT_AVAILABLE");
			}
			if (a.Coins < m_Catalog.SubscriptionCoinCost)
			{
				throw new Failure("INSUFFICIENT_FUNDS");
			}
			a.Coins -= m_Catalog.SubscriptionCoinCost;
			return Subscribe(a);
		}

		/// <summary>buy_subscription_offer: UA &amp;offer_id=&amp;receipt=; a store receipt (issued for a paid purchase, not used before) extends the subscription.</summary>
		Response BuySubscriptionOffer(Query q)
		{
			Account a = Session(q);
			if (q["offer_id"] != m_Catalog.SubscriptionProductId)
			{
				throw new Failure("OFFER_NOT_AVAILABLE");
			}
			UseReceipt(q);
			return Subscribe(a);
		}

		/// <summary>The subscription runs the offer's days from now, or from its end if still running; the receipt code is md5(expiration + UserId).</summary>
		Response Subscribe(Account a)
		{
			DateTime now = DateTime.UtcNow;
			now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
			DateTime from = a.SubscriptionExpiration.HasValue && a.SubscriptionExpiration.Value > now ? a.SubscriptionExpiration.Value : now;
			a.SubscriptionExpiration = from.AddDays(m_Catalog.SubscriptionDays);
			return Ok(new Xml().Open("Profile").El("ServerTime", ServerTime()).UserPlatformStats(a).Close("Profile"));
		}

		/// <summary>buy_coin_offer: UA &amp;offer_id=the offer's Subline (store product id)&amp;receipt=; credits the offer's coins once per receipt.</summary>
		Response BuyCoinOffer(Query q)
		{
			Account a = Session(q);
			CoinOfferEntry offer = m_Catalog.CoinOffers.FirstOrDefault(o => o.Subline == q["offer_id"]);
			if (offer == null)
			{
				throw new Failure("OFFER_NOT_AVAILABLE");
			}
			UseReceipt(q);
			a.Coins += offer.BaseCoinsAmount;
			return Ok(new Xml().UserPlatformStats(a));
		}

		void UseReceipt(Query q)
		{
			string receipt = q["receipt"];
			if (string.IsNullOrEmpty(receipt) || !Unibiller.Issued(receipt) || !m_Records.UsedReceipts.Add(receipt))
			{
				throw new Failure("INVALID_RECEIPT");
			}
		}

		/// <summary>verify_ad_watched: UA; credits the ad bounty while the day's quota lasts (it renews at midnight UTC).</summary>
		Response VerifyAdWatched(Query q)
		{
			Account a = Session(q);
			DateTime now = DateTime.UtcNow;
			if (now >= a.AdQuotaReset)
			{
				a.AdQuotaReset = now.Date.AddDays(1);
				a.AdRewardsLeft = (int)m_Catalog.AdDailyQuota;
			}
			if (a.AdRewardsLeft <= 0)
			{
				throw new Failure("EXCEEDS_QUOTA");
			}
			a.AdRewardsLeft--;
			a.Coins += m_Catalog.AdBountyCoins;
			return Ok(new Xml().UserPlatformStats(a));
		}
	}
}
