// Stand-in for the game's server: its award collections (the <Awards> part of catalog.xml), each with
// its awards and their predicates, and how sync_awards writes them: a collection record whose awards,
// and their predicates, arrive nested through its child links, under the element names of the
// client's DbAwardCollection, DbAward and DbAwardPredicate.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
	sealed class AwardCollectionEntry
	{
		public int Id;
		public string Name, OfferNameKey;
		public uint SortOrder, RequiredFlags, RequiredLevel;
		public int RewardType;
		public readonly List<AwardEntry> Awards = new List<AwardEntry>();
	}

	sealed class AwardEntry
	{
		public int Id;
		public string Name, DisplayNameKey, DetailsKey;
		public bool Secret;
		public float XpPercent, CoinMultiplier;
		public uint UnlockBonusQty;
		public readonly List<PredicateEntry> Predicates = new List<PredicateEntry>();
	}

	/// <summary>Tracker and ServerTracker are the numbers of the client's AwardPredicate enums.</summary>
	sealed class PredicateEntry
	{
		public int Id, Tracker, ServerTracker, ComparisonMethod;
		public float Threshold;
	}

	sealed partial class Catalog
	{
		public readonly List<AwardCollectionEntry> AwardCollections = new List<AwardCollectionEntry>();

		static void ReadAwards(XElement awards, Catalog c)
		{
			if (awards == null)
			{
				return;
			}
			foreach (XElement ce in awards.Elements("AwardCollection"))
			{
				AwardCollectionEntry collection = new AwardCollectionEntry
				{
					Id = Int(ce, "Id"),
					Name = Attr(ce, "Name"),
					OfferNameKey = Attr(ce, "OfferNameKey"),
					SortOrder = UInt(ce, "SortOrder"),
					RewardType = Int(ce, "RewardType"),
					RequiredFlags = UInt(ce, "RequiredFlags"),
					RequiredLevel = UInt(ce, "RequiredLevel")
				};
				foreach (XElement ae in ce.Elements("Award"))
				{
					AwardEntry award = new AwardEntry
					{
						Id = Int(ae, "Id"),
						Name = Attr(ae, "Name"),
						DisplayNameKey = Attr(ae, "DisplayNameKey"),
						DetailsKey = Attr(ae, "DetailsKey"),
						Secret = Attr(ae, "Secret") == "1",
						XpPercent = Float(ae, "XpPercent"),
						CoinMultiplier = Float(ae, "CoinMultiplier"),
						UnlockBonusQty = UInt(ae, "UnlockBonusQty")
					};
					award.Predicates.AddRange(ae.Elements("Predicate").Select(pe => new PredicateEntry
					{
						Id = Int(pe, "Id"),
						Tracker = Int(pe, "Tracker"),
						ServerTracker = Int(pe, "ServerTracker"),
						ComparisonMethod = Int(pe, "ComparisonMethod"),
						Threshold = Float(pe, "Threshold")
					}));
					collection.Awards.Add(award);
				}
				c.AwardCollections.Add(collection);
			}
		}

		public static void Write(Xml x, AwardCollectionEntry c)
		{
			x.Open("AwardCollection").El("Id", c.Id).El("Name", c.Name).El("OfferNameKey", c.OfferNameKey);
			x.El("SortOrder", c.SortOrder).El("RewardType", c.RewardType).El("RequiredFlags", c.RequiredFlags).El("RequiredLevel", c.RequiredLevel);
			x.Open("Awards");
			foreach (AwardEntry a in c.Awards)
			{
				x.Open("Award").El("Id", a.Id).Open("Record").Open("Award");
				x.El("Id", a.Id).El("Name", a.Name).El("AwardDisplayNameKey", a.DisplayNameKey).El("AwardDetailsKey", a.DetailsKey);
				x.El("Secret", a.Secret).El("XpPercent", a.XpPercent).El("CoinMultiplier", a.CoinMultiplier).El("UnlockBonusQty", a.UnlockBonusQty);
				x.Open("AwardCollection").El("Id", c.Id).Close("AwardCollection");
				x.Open("Predicates");
				foreach (PredicateEntry p in a.Predicates)
				{
					x.Open("Predicate").El("Id", p.Id).Open("Record").Open("AwardPredicate");
					x.El("Id", p.Id).El("Tracker", p.Tracker).El("ServerTracker", p.ServerTracker);
					x.El("ComparisonMethod", p.ComparisonMethod).El("Threshold", p.Threshold);
					x.Close("AwardPredicate").Close("Record").Close("Predicate");
				}
				x.Close("Predicates").Close("Award").Close("Record").Close("Award");
			}
			x.Close("Awards").Close("AwardCollection");
		}
	}
}
