// Stand-in for the game's server: its content, read at start from the data folder (catalog.xml and the
// chart files it names). Each song's blank cover and silent audio are written here, in the engine
// stand-in's bundle format, with EngineHost.PackAssetBundle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;

namespace GameServer
{
	sealed class SongEntry
	{
		public int Id;
		public string FileName;
		public int ContentType;
		public uint Cost;
		public string Title, SubTitle, Artist, Genre, Label, Url, Collection;
		public float Bpm;
		public float Length;
		public uint HeaderVersion, SourceVersion;
		public string CoverLoadingColor;
		public DateTime ReleaseDate;
		public bool RankGlobally, MatureContent;
		public readonly List<ChartEntry> Charts = new List<ChartEntry>();
		public byte[] HeaderBundle, SourceBundle;
	}

	sealed class ChartEntry
	{
		public int Id;
		public SongEntry Song;
		public int Difficulty;
		public uint ScoringVersion, CacheVersion, MinClientVersion, ClearCount;
		public bool SubscriptionRequired;
		public byte[] Data;
		public string Checksum;
	}

	sealed class CoinOfferEntry
	{
		public int Id;
		public string OfferIdentifier, ProductIdentifier, Subline;
		public uint BaseCoinsAmount;
		public DateTime LastBaseCoinUpdate, LastProductUpdate;
	}

	sealed class Agreement
	{
		public int Id;
		public string LegalText;
	}

	sealed partial class Catalog
	{
		/// <summary>The names DbSong gives its four chart links, by Song.Difficulty (Easy, Hard, Master, Wild).</summary>
		public static readonly string[] ChartLinks = { "EasyChart", "HardChart", "MasterChart", "BossChart" };
		static readonly string[] Difficulties = { "Easy", "Hard", "Master", "Wild" };

		public Version LatestVersion, MinimumVersion;
		public uint NewAccountCoins, NewAccountLevel;
		public string NewAccountFlag;
		public Agreement Eula, Terms;
		public readonly List<string> Words = new List<string>();
		public readonly List<SongEntry> Songs = new List<SongEntry>();
		public readonly List<CoinOfferEntry> CoinOffers = new List<CoinOfferEntry>();
		public string SubscriptionProductId;
		public uint SubscriptionDays, SubscriptionCoinCost;
		public uint AdBountyCoins, AdDailyQuota;
		/// <summary>The ad placements sent in sync_info: each one's settings by the element name the client reads.</summary>
		public readonly List<KeyValuePair<string, string>[]> AdPlacements = new List<KeyValuePair<string, string>[]>();

		public IEnumerable<ChartEntry> Charts { get { return Songs.SelectMany(s => s.Charts); } }

		public static Catalog Load(string folder)
		{
			XElement root = XDocument.Load(Path.Combine(folder, "catalog.xml")).Root;
			Catalog c = new Catalog();
			XElement versions = root.Element("Versions");
			c.LatestVersion = Version.Parse(Attr(versions, "Latest"));
			c.MinimumVersion = Version.Parse(Attr(versions, "Minimum"));
			XElement account = root.Element("NewAccount");
			c.NewAccountCoins = UInt(account, "Coins");
			c.NewAccountLevel = UInt(account, "Level");
			c.NewAccountFlag = Attr(account, "Flag");
			c.Eula = ReadAgreement(root.Element("Eula"));
			c.Terms = ReadAgreement(root.Element("Terms"));
			c.Words.AddRange(root.Element("WordFilter").Elements("Word").Select(w => w.Value));
			foreach (XElement s in root.Element("Songs").Elements("Song"))
			{
				c.Songs.Add(ReadSong(s, folder));
			}
			foreach (XElement o in root.Element("Offers").Elements("CoinOffer"))
			{
				c.CoinOffers.Add(new CoinOfferEntry
				{
					Id = Int(o, "Id"),
					OfferIdentifier = Attr(o, "OfferIdentifier"),
					ProductIdentifier = Attr(o, "ProductIdentifier"),
					Subline = Attr(o, "Subline"),
					BaseCoinsAmount = UInt(o, "BaseCoinsAmount"),
					LastBaseCoinUpdate = Date(o, "LastBaseCoinUpdate"),
					LastProductUpdate = Date(o, "LastProductUpdate")
				});
			}
			XElement subscription = root.Element("Offers").Element("Subscription");
			c.SubscriptionProductId = Attr(subscription, "ProductId");
			c.SubscriptionDays = UInt(subscription, "Days");
			c.SubscriptionCoinCost = UInt(subscription, "CoinCost");
			XElement bounty = root.Element("Offers").Element("AdBounty");
			c.AdBountyCoins = UInt(bounty, "Coins");
			c.AdDailyQuota = UInt(bounty, "DailyQuota");
			foreach (XElement p in root.Element("Ads").Elements("AdPlacement"))
			{
				c.AdPlacements.Add(p.Attributes().Select(a => new KeyValuePair<string, string>(a.Name.LocalName, a.Value)).ToArray());
			}
			ReadAwards(root.Element("Awards"), c);
			return c;
		}

		static Agreement ReadAgreement(XElement e)
		{
			return new Agreement { Id = Int(e, "Id"), LegalText = e.Value.Trim() };
		}

		static SongEntry ReadSong(XElement e, string folder)
		{
			SongEntry s = new SongEntry
			{
				Id = Int(e, "Id"),
				FileName = Attr(e, "FileName"),
				ContentType = Int(e, "ContentType"),
				Cost = UInt(e, "Cost"),
				Title = Attr(e, "Title"),
				SubTitle = Attr(e, "SubTitle"),
				Artist = Attr(e, "Artist"),
				Genre = Attr(e, "Genre"),
				Label = Attr(e, "Label"),
				Url = Attr(e, "URL"),
				Collection = Attr(e, "Collection"),
				Bpm = Float(e, "BPM"),
				Length = Float(e, "Length"),
				HeaderVersion = UInt(e, "HeaderVersion"),
				SourceVersion = UInt(e, "SourceVersion"),
				CoverLoadingColor = Attr(e, "CoverLoadingColor"),
				ReleaseDate = Date(e, "ReleaseDate"),
				RankGlobally = Attr(e, "RankGlobally") == "1",
				MatureContent = Attr(e, "MatureContent") == "1"
			};
			foreach (XElement ce in e.Elements("Chart"))
			{
				string text = File.ReadAllText(Path.Combine(folder, Attr(ce, "File")));
				byte[] data = Encoding.UTF8.GetBytes(text);
				s.Charts.Add(new ChartEntry
				{
					Id = Int(ce, "Id"),
					Song = s,
					Difficulty = Array.IndexOf(Difficulties, Attr(ce, "Difficulty")),
					ScoringVersion = UInt(ce, "ScoringVersion"),
					CacheVersion = UInt(ce, "CacheVersion"),
					MinClientVersion = UInt(ce, "MinClientVersion"),
					ClearCount = UInt(ce, "ClearCount"),
					SubscriptionRequired = Attr(ce, "SubscriptionRequired") == "1",
					Data = data,
					Checksum = Hashes.Crc32(data).ToString("X8")
				});
			}
			const int frequency = 44100;
			float preview = Math.Min(s.Length, 15f);
			s.HeaderBundle = EngineHost.PackAssetBundle(
				new Texture2D(256, 256) { name = "cover" },
				AudioClip.Create(s.FileName + "-Preview", (int)(preview * frequency), 2, frequency, false, false));
			s.SourceBundle = EngineHost.PackAssetBundle(
				AudioClip.Create(s.FileName, (int)(s.Length * frequency), 2, frequency, false, false));
			return s;
		}

		static string Attr(XElement e, string name)
		{
			return (string)e.Attribute(name) ?? string.Empty;
		}

		static int Int(XElement e, string name)
		{
			return int.Parse(Attr(e, name), CultureInfo.InvariantCulture);
		}

		static uint UInt(XElement e, string name)
		{
			string v = Attr(e, name);
			return v.Length == 0 ? 0u : uint.Parse(v, CultureInfo.InvariantCulture);
		}

		static float Float(XElement e, string name)
		{
			return float.Parse(Attr(e, name), CultureInfo.InvariantCulture);
		}

		static DateTime Date(XElement e, string name)
		{
			return DateTime.ParseExact(Attr(e, name), Xml.DateFormat, CultureInfo.InvariantCulture);
		}
	}
}
