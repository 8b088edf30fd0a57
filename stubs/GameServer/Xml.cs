// Stand-in for the game's server: the answer XML (the <Result> envelope and the records under the
// element names the client's Db* records read), and the hashes the client checks (lowercase hex MD5
// receipts, CRC-32 of chart files).
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	sealed class Xml
	{
		public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		readonly StringBuilder m_Text = new StringBuilder();

		public Xml Open(string tag)
		{
			m_Text.Append('<').Append(tag).Append('>');
			return this;
		}

		public Xml Close(string tag)
		{
			m_Text.Append("</").Append(tag).Append('>');
			return this;
		}

		/// <summary>Writes &lt;tag&gt;value&lt;/tag&gt;: numbers and dates in the invariant culture, booleans as 0/1.</summary>
		public Xml El(string tag, object value)
		{
			Open(tag);
			m_Text.Append(Escape(Format(value)));
			return Close(tag);
		}

		public override string ToString()
		{
			return m_Text.ToString();
		}

		public static string Succeeded(string body)
		{
			return "<Result><Succeeded>" + body + "</Succeeded></Result>";
		}

		public static string Failed(string key)
		{
			return "<Result><Failed><Error>" + key + "</Error></Failed></Result>";
		}

		public static string Format(object value)
		{
			switch (value)
			{
				case null:
					return string.Empty;
				case bool b:
					return b ? "1" : "0";
				case DateTime d:
					return d.ToString(DateFormat, CultureInfo.InvariantCulture);
				case IFormattable f:
					return f.ToString(null, CultureInfo.InvariantCulture);
				default:
					return value.ToString();
			}
		}

		static string Escape(string text)
		{
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}

		#region Records

		public Xml UserAccount(Account a, Records records)
		{
			Open("UserAccount");
			El("Id", a.Id).El("Username", a.Username).El("Auth", a.Auth).El("Status", 0).El("Xp", a.Xp).El("Level", a.Level);
			El("Flag", a.Flag).El("FacebookUserId", a.FacebookUserId).El("RichPresencePrivacy", 1);
			Open("Friends");
			foreach (Relation r in records.Relations.Where(r => r.Owner == a.Id))
			{
				Open("Friend").El("Id", r.Id).Open("Record").Open("FriendRelation");
				El("Id", r.Id).El("OwnerUserId", r.Owner).El("FriendUserId", r.Friend);
				FriendUserAccount(records.FindAccount(r.Friend));
				El("Blocked", r.Blocked).El("AcceptPending", r.AcceptPending).El("RequestPending", r.RequestPending);
				Close("FriendRelation").Close("Record").Close("Friend");
			}
			return Close("Friends").Close("UserAccount");
		}

		/// <summary>The public part of a friend's account (no session, no friends), nested in the relation for the friends list.</summary>
		Xml FriendUserAccount(Account a)
		{
			Open("FriendUserAccount").El("Id", a.Id).Open("Record").Open("UserAccount");
			El("Id", a.Id).El("Username", a.Username).El("Status", 0).El("Xp", a.Xp).El("Level", a.Level);
			El("Flag", a.Flag).El("FacebookUserId", a.FacebookUserId).El("RichPresencePrivacy", 1);
			return Close("UserAccount").Close("Record").Close("FriendUserAccount");
		}

		public Xml UserPlatformStats(Account a)
		{
			Open("UserPlatformStats");
			El("Id", a.Id).El("Coins", a.Coins).El("TotalRankedScore", a.TotalRankedScore).El("Xp", a.Xp);
			if (a.SubscriptionExpiration.HasValue)
			{
				El("SubscriptionExpiration", a.SubscriptionExpiration.Value);
				El("SubscriptionReceiptCode", Hashes.Md5(Format(a.SubscriptionExpiration.Value) + a.Id));
			}
			El("WatchAdsQuotaResetDate", a.AdQuotaReset).El("WatchAdsRemaningRewards", a.AdRewardsLeft);
			return Close("UserPlatformStats");
		}

		public Xml Song(SongEntry s)
		{
			Open("Song");
			El("Id", s.Id).El("FileName", s.FileName).El("ContentType", s.ContentType).El("Cost", s.Cost);
			El("CoverLoadingColor", s.CoverLoadingColor).El("HeaderVersion", s.HeaderVersion).El("SourceVersion", s.SourceVersion);
			El("Collection", s.Collection).El("Title", s.Title).El("SubTitle", s.SubTitle).El("Artist", s.Artist);
			El("Genre", s.Genre).El("Label", s.Label).El("URL", s.Url).El("BPM", s.Bpm).El("MinBPM", s.Bpm).El("MaxBPM", s.Bpm);
			El("MatureContent", s.MatureContent).El("ReleaseDate", s.ReleaseDate).El("RankGlobally", s.RankGlobally);
			foreach (ChartEntry c in s.Charts)
			{
				string link = Catalog.ChartLinks[c.Difficulty];
				Open(link).El("Id", c.Id).Open("Record");
				Chart(c);
				Close("Record").Close(link);
			}
			return Close("Song");
		}

		/// <summary>A DbChart record. Version and ScoringVersion carry the same value (DbChart's `version` and `jse`).</summary>
		public Xml Chart(ChartEntry c)
		{
			Open("Chart");
			El("Id", c.Id).Open("ParentSong").El("Id", c.Song.Id).Close("ParentSong");
			El("Difficulty", c.Difficulty).El("Version", c.ScoringVersion).El("ScoringVersion", c.ScoringVersion);
			El("CacheVersion", c.CacheVersion).El("Checksum", c.Checksum).El("MinClientVersion", c.MinClientVersion);
			El("Available", true).El("SubscriptionRequired", c.SubscriptionRequired).El("ClearCount", c.ClearCount);
			return Close("Chart");
		}

		public Xml ChartHighScore(Score s)
		{
			Open("ChartHighScore");
			El("Id", s.Id).El("ChartId", s.ChartId).El("UserId", s.UserId).El("Grade", s.Grade).El("Points", s.Points);
			El("MaxCombo", s.MaxCombo).El("TapHits", s.TapHits).El("TapHitPercentage", s.TapHitPercentage);
			El("LateTiming", s.LateTiming).El("EarlyTiming", s.EarlyTiming).El("Timing", s.Timing).El("Placement", s.Placement);
			El("Version", s.Version).El("ScoringVersion", s.ScoringVersion);
			return Close("ChartHighScore");
		}

		public Xml CoinOffer(CoinOfferEntry o)
		{
			Open("CoinOffer");
			El("Id", o.Id).El("OfferIdentifier", o.OfferIdentifier).El("ProductIdentifier", o.ProductIdentifier).El("Subline", o.Subline);
			El("BaseCoinsAmount", o.BaseCoinsAmount).El("LastBaseCoinUpdate", o.LastBaseCoinUpdate).El("LastProductUpdate", o.LastProductUpdate);
			return Close("CoinOffer");
		}

		#endregion
	}

	static class Hashes
	{
		static readonly uint[] s_Crc = MakeCrcTable();

		/// <summary>Lowercase hex MD5 of the ASCII text, as the client computes receipts.</summary>
		public static string Md5(string text)
		{
			return Convert.ToHexStringLower(MD5.HashData(Encoding.ASCII.GetBytes(text)));
		}

		/// <summary>Standard CRC-32 (reflected, polynomial 0xEDB88320).</summary>
		public static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in data)
			{
				crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
			}
			return ~crc;
		}

		static uint[] MakeCrcTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				table[n] = c;
			}
			return table;
		}

		public static string Token()
		{
			return Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
		}
	}
}
