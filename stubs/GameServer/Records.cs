// Stand-in for the game's server: its in-memory records (accounts, sessions, devices, friend
// relations, best scores, plays, used store receipts). A start with a records file reads it, and the
// service writes it back after each request that changed them; a start without one begins with none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
	sealed class Account
	{
		public int Id;
		public string Username, Email, Password;
		/// <summary>The session token given at login (null until then and after logout).</summary>
		public string Auth;
		public bool Newsletter;
		public float Xp;
		public uint Level;
		public string Flag;
		public uint Coins;
		public uint TotalRankedScore;
		public string FacebookUserId = string.Empty;
		public int RichPresenceStatus;
		public string LastEvent = string.Empty;
		public int AcceptedEula, AcceptedTerms;
		public readonly List<string> Devices = new List<string>();
		public DateTime? SubscriptionExpiration;
		public DateTime AdQuotaReset;
		public int AdRewardsLeft;
		public readonly HashSet<int> OwnedSongs = new HashSet<int>();
	}

	/// <summary>One side of a friendship: Owner's view of Friend.</summary>
	sealed class Relation
	{
		public int Id;
		public int Owner, Friend;
		/// <summary>Friend asked Owner; Owner has yet to accept.</summary>
		public bool AcceptPending;
		/// <summary>Owner asked Friend; Friend has yet to accept.</summary>
		public bool RequestPending;
		/// <summary>Owner blocked Friend (Friend's side of the relation is gone).</summary>
		public bool Blocked;

		public bool Accepted { get { return !AcceptPending && !RequestPending && !Blocked; } }
	}

	/// <summary>A user's best result on a chart (for one scoring version).</summary>
	sealed class Score
	{
		public int Id;
		public int ChartId, UserId;
		public uint Version, ScoringVersion;
		public int Grade;
		public uint Points, MaxCombo, TapHits;
		public float TapHitPercentage, LateTiming, EarlyTiming, Timing, Placement;
	}

	sealed class Records
	{
		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<Relation> Relations = new List<Relation>();
		public readonly List<Score> Scores = new List<Score>();
		/// <summary>Song id to the times a score for one of its charts was synced.</summary>
		public readonly Dictionary<int, List<DateTime>> Plays = new Dictionary<int, List<DateTime>>();
		public readonly HashSet<string> UsedReceipts = new HashSet<string>();
		[JsonInclude]
		int m_NextId = 1;

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
		{
			IncludeFields = true,
			PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate
		};

		/// <summary>The records kept in the file, or none when there is no file.</summary>
		public static Records Load(string file)
		{
			return file != null && File.Exists(file) ? JsonSerializer.Deserialize<Records>(File.ReadAllText(file), s_Json) : new Records();
		}

		/// <summary>The records as the file keeps them.</summary>
		public string Text()
		{
			return JsonSerializer.Serialize(this, s_Json);
		}

		public int NextId()
		{
			return m_NextId++;
		}

		public Account FindAccount(int id)
		{
			return Accounts.FirstOrDefault(a => a.Id == id);
		}

		/// <summary>By username or e-mail, ignoring case.</summary>
		public Account FindAccount(string usernameOrEmail)
		{
			return Accounts.FirstOrDefault(a => Same(a.Username, usernameOrEmail) || Same(a.Email, usernameOrEmail));
		}

		public Relation FindRelation(int owner, int friend)
		{
			return Relations.FirstOrDefault(r => r.Owner == owner && r.Friend == friend);
		}

		/// <summary>The account and those it has accepted as friends.</summary>
		public HashSet<int> Circle(Account a)
		{
			HashSet<int> ids = new HashSet<int>(Relations.Where(r => r.Owner == a.Id && r.Accepted).Select(r => r.Friend));
			ids.Add(a.Id);
			return ids;
		}

		/// <summary>Best scores on a chart, highest first (earlier first on a tie).</summary>
		public List<Score> Board(int chartId, uint scoringVersion, HashSet<int> only = null)
		{
			return Scores.Where(s => s.ChartId == chartId && s.ScoringVersion == scoringVersion && (only == null || only.Contains(s.UserId)))
				.OrderByDescending(s => s.Points).ThenBy(s => s.Id).ToList();
		}

		/// <summary>Accounts with a ranked score, highest first.</summary>
		public List<Account> Ranking()
		{
			return Accounts.Where(a => a.TotalRankedScore > 0).OrderByDescending(a => a.TotalRankedScore).ThenBy(a => a.Id).ToList();
		}

		public static bool Same(string a, string b)
		{
			return a != null && b != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		}
	}
}
