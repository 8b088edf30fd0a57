// Stand-in for the game's server: the request dispatch. Each action reads its query parameters (the
// names the client's requests send), works on the in-memory records and the catalog, and answers
// <Result><Succeeded>...</Succeeded></Result>, or <Result><Failed><Error>KEY</Error></Failed></Result>
// with a key the client's request registers. Raw answers: ping (text "pong"), cache_song_header and
// cache_song_source (bundle bytes), cache_chart_data (chart XML).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	/// <summary>The error keys the server answers with (the strings the client registers for each code).</summary>
	static class Keys
	{
		public const string InvalidParameters = "INVALID_PARAMETERS";
		public const string SessionInvalid = "SESSION_INVALID";
		public const string ClientUpdateRequired = "CLIENT_UPDATE_REQUIRED";
		public const string VictimOfPiracy = "VICTIM_OF_PIRACY";
	}

	/// <summary>Ends an action with a failure answer.</summary>
	sealed class Failure : Exception
	{
		public readonly string Key;

		public Failure(string key) : base(key)
		{
			Key = key;
		}
	}

	sealed class Query
	{
		readonly Dictionary<string, string> m_Values = new Dictionary<string, string>();

		/// <summary>Splits a request target's query. Only %XX escapes are decoded ('+' stays '+'), as the client escapes with Uri.EscapeDataString or not at all.</summary>
		public static Query Parse(string target)
		{
			Query q = new Query();
			int mark = target.IndexOf('?');
			if (mark < 0)
			{
				return q;
			}
			foreach (string pair in target.Substring(mark + 1).Split('&'))
			{
				int eq = pair.IndexOf('=');
				string name = eq < 0 ? pair : pair.Substring(0, eq);
				string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
				if (name.Length > 0)
				{
					q.m_Values[Unescape(name)] = Unescape(value);
				}
			}
			return q;
		}

		static string Unescape(string s)
		{
			try
			{
				return Uri.UnescapeDataString(s);
			}
			catch (UriFormatException)
			{
				return s;
			}
		}

		/// <summary>The value, or null when the parameter is absent.</summary>
		public string this[string name]
		{
			get { return m_Values.TryGetValue(name, out string v) ? v : null; }
		}

		public bool Has(string name)
		{
			return m_Values.ContainsKey(name);
		}

		public string Text(string name)
		{
			string v = this[name];
			if (string.IsNullOrEmpty(v))
			{
				throw new Failure(Keys.InvalidParameters);
			}
			return v;
		}

		public int Int(string name)
		{
			if (!int.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
			{
				throw new Failure(Keys.InvalidParameters);
			}
			return v;
		}

		public uint UInt(string name, uint fallback = 0)
		{
			return uint.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out uint v) ? v : fallback;
		}

		public float Float(string name)
		{
			string v = this[name];
			return v != null && float.TryParse(v.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f;
		}

		public bool Flag(string name)
		{
			return this[name] == "1";
		}
	}

	sealed partial class Service
	{
		readonly object m_Lock = new object();
		readonly Catalog m_Catalog;
		readonly Records m_Records;
		readonly Dictionary<string, Func<Query, Response>> m_Actions;
		/// <summary>Where the records are kept (null: in memory only), and their text as last written.</summary>
		readonly string m_RecordsFile;
		string m_Saved;

		public Service(Catalog catalog, string recordsFile = null)
		{
			m_Catalog = catalog;
			m_RecordsFile = recordsFile;
			m_Records = Records.Load(recordsFile);
			m_Saved = m_Records.Text();
			m_Actions = new Dictionary<string, Func<Query, Response>>
			{
				{ "login", Login },
				{ "validate_session", ValidateSession },
				{ "sync_profile", SyncProfile },
				{ "check_eula", q => CheckAgreement(q, m_Catalog.Eula, a => a.AcceptedEula) },
				{ "check_terms_of_service", q => CheckAgreement(q, m_Catalog.Terms, a => a.AcceptedTerms) },
				{ "accept_eula", q => AcceptAgreement(q, m_Catalog.Eula, (a, id) => a.AcceptedEula = id) },
				{ "accept_terms_of_service", q => AcceptAgreement(q, m_Catalog.Terms, (a, id) => a.AcceptedTerms = id) },
				{ "check_register_credentials", CheckRegisterCredentials },
				{ "register", Register },
				{ "recover_account", RecoverAccount },
				{ "associate_device", AssociateDevice },
				{ "get_avatar", GetAvatar },
				{ "rich_presence", RichPresence },
				{ "logout", Logout },
				{ "link_facebook", LinkFacebook },
				{ "add_friend", q => AddFriend(q, m_Records.FindAccount(q.Text("friend"))) },
				{ "add_facebook_friend", AddFacebookFriend },
				{ "remove_friend", RemoveFriend },
				{ "block_friend", BlockFriend },
				{ "unblock_friend", RemoveFriend },
				{ "sync_info", SyncInfo },
				{ "sync_awards", SyncAwards },
				{ "sync_strings", q => Ok(string.Empty) },
				{ "sync_songs", SyncSongs },
				{ "cache_song_header", CacheSongHeader },
				{ "cache_song_source", CacheSongSource },
				{ "cache_chart_data", CacheChartData },
				{ "validate_song", ValidateSong },
				{ "sync_score", SyncScore },
				{ "get_chart_high_scores", q => ChartHighScores(q, false) },
				{ "get_chart_friend_high_scores", q => ChartHighScores(q, true) },
				{ "get_overall_high_scores", OverallHighScores },
				{ "sync_marketplace_offers", SyncMarketplaceOffers },
				{ "buy_song", BuySong },
				{ "buy_subscription", BuySubscription },
				{ "buy_subscription_offer", BuySubscriptionOffer },
				{ "buy_coin_offer", BuyCoinOffer },
				{ "verify_ad_watched", VerifyAdWatched },
			};
		}

		public int RequestCount { get; private set; }

		public Response Handle(string target)
		{
			lock (m_Lock)
			{
				RequestCount++;
				Query q = Query.Parse(target);
				string action = q["action"] ?? string.Empty;
				if (action == "ping")
				{
					return Response.Text("pong");
				}
				try
				{
					if (!m_Actions.TryGetValue(action, out Func<Query, Response> run))
					{
						throw new Failure(Keys.InvalidParameters);
					}
					CheckClientVersion(q);
					return run(q);
				}
				catch (Failure f)
				{
					return Response.Xml(Xml.Failed(f.Key));
				}
				finally
				{
					Save();
				}
			}
		}

		/// <summary>Writes the records to their file when a request changed them.</summary>
		void Save()
		{
			if (m_RecordsFile == null)
			{
				return;
			}
			string text = m_Records.Text();
			if (text != m_Saved)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(m_RecordsFile));
				File.WriteAllText(m_RecordsFile, text);
				m_Saved = text;
			}
		}

		static Response Ok(string body)
		{
			return Response.Xml(Xml.Succeeded(body));
		}

		static Response Ok(Xml body)
		{
			return Ok(body.ToString());
		}

		/// <summary>A client older than the catalog's minimum version is told to update.</summary>
		void CheckClientVersion(Query q)
		{
			Version client = ClientVersion(q);
			if (client != null && client < m_Catalog.MinimumVersion)
			{
				throw new Failure(Keys.ClientUpdateRequired);
			}
		}

		static Version ClientVersion(Query q)
		{
			if (!q.Has("major"))
			{
				return null;
			}
			return new Version((int)q.UInt("major"), (int)q.UInt("minor"), (int)q.UInt("fix"));
		}

		/// <summary>The account of user_id whose session token is auth; else SESSION_INVALID.</summary>
		Account Session(Query q)
		{
			Account a = int.TryParse(q["user_id"], out int id) ? m_Records.FindAccount(id) : null;
			if (a == null || a.Auth == null || q["auth"] != a.Auth)
			{
				throw new Failure(Keys.SessionInvalid);
			}
			return a;
		}

		/// <summary>Null for a guest (user_id absent or negative), else the session's account.</summary>
		Account SessionOrGuest(Query q)
		{
			return !int.TryParse(q["user_id"], out int id) || id < 0 ? null : Session(q);
		}

		static string ServerTime()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
