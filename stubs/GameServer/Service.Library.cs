// Stand-in for the game's server: the song library (song list, header and source bundles, chart files,
// song validation) and the scores (score sync, chart and overall high-score lists).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	sealed partial class Service
	{
		const int Premium = 1, SubscriptionExclusive = 2, EarlyAccessFree = 3, EarlyAccessPremium = 4;
		static readonly TimeSpan RecentPlays = TimeSpan.FromDays(7);

		#region Songs

		/// <summary>sync_songs: UA (a guest may ask); every song with its charts, play counts, the user's receipts, the word filter.</summary>
		Response SyncSongs(Query q)
		{
			Account a = SessionOrGuest(q);
			Xml x = new Xml();
			foreach (SongEntry s in m_Catalog.Songs)
			{
				x.Song(s);
			}
			DateTime now = DateTime.UtcNow;
			foreach (KeyValuePair<int, List<DateTime>> plays in m_Records.Plays)
			{
				x.Open("SongPlays").El("Id", plays.Key).El("Lifetime", plays.Value.Count).El("Recent", plays.Value.Count(t => now - t < RecentPlays)).Close("SongPlays");
			}
			x.Open("Receipts");
			foreach (SongEntry s in m_Catalog.Songs.Where(s => a != null && a.OwnedSongs.Contains(s.Id)))
			{
				x.Open("Song").El("Id", s.Id).El("ReceiptCode", SongReceipt(s, a)).Close("Song");
			}
			x.Close("Receipts");
			for (int i = 0; i < m_Catalog.Words.Count; i++)
			{
				x.Open("WordFilter").El("Id", i + 1).El("Word", m_Catalog.Words[i]).Close("WordFilter");
			}
			return Ok(x);
		}

		SongEntry FindSong(Query q)
		{
			string name = q["song"];
			return m_Catalog.Songs.FirstOrDefault(s => s.FileName == name);
		}

		/// <summary>cache_song_header: &amp;song=FileName (no session); the bundle with "cover" and "FileName-Preview".</summary>
		Response CacheSongHeader(Query q)
		{
			SongEntry s = FindSong(q);
			if (s == null)
			{
				throw new Failure("FILE_NOT_FOUND");
			}
			return Response.Bytes(s.HeaderBundle);
		}

		/// <summary>cache_song_source: UA [&amp;receipt_code=] &amp;song=FileName; the bundle with the clip "FileName", if the user may have it.</summary>
		Response CacheSongSource(Query q)
		{
			Account a = SessionOrGuest(q);
			SongEntry s = FindSong(q);
			if (s == null)
			{
				throw new Failure(Keys.InvalidParameters);
			}
			CheckAccess(a, s);
			return Response.Bytes(s.SourceBundle);
		}

		/// <summary>cache_chart_data: UA [&amp;receipt_code=] &amp;chart_id=; the chart file, whose CRC-32 is the record's Checksum.</summary>
		Response CacheChartData(Query q)
		{
			Account a = SessionOrGuest(q);
			int id = q.Int("chart_id");
			ChartEntry c = m_Catalog.Charts.FirstOrDefault(x => x.Id == id);
			if (c == null)
			{
				throw new Failure("RESTRCITED_ACCESS");
			}
			CheckAccess(a, c.Song);
			if (c.SubscriptionRequired)
			{
				CheckSubscription(a);
			}
			return new Response { Body = c.Data, ContentType = "text/xml; charset=utf-8" };
		}

		/// <summary>validate_song: UA &amp;song=&amp;receipt_code=; succeeds when the user may play the song now.</summary>
		Response ValidateSong(Query q)
		{
			Account a = SessionOrGuest(q);
			SongEntry s = FindSong(q);
			if (s == null)
			{
				throw new Failure("RESTRCITED_ACCESS");
			}
			CheckAccess(a, s);
			return Ok(string.Empty);
		}

		/// <summary>The song's content type decides: free for all; premium once bought; subscription songs while subscribed; early access for subscribers until release.</summary>
		void CheckAccess(Account a, SongEntry s)
		{
			bool released = s.ReleaseDate <= DateTime.UtcNow;
			switch (s.ContentType)
			{
				case Premium:
					RequireAccount(a);
					if (!a.OwnedSongs.Contains(s.Id))
					{
						throw new Failure("PURCHASE_REQUIRED");
					}
					break;
				case SubscriptionExclusive:
					CheckSubscription(a);
					break;
				case EarlyAccessFree:
					if (!released)
					{
						CheckSubscription(a);
					}
					break;
				case EarlyAccessPremium:
					RequireAccount(a);
					if (!a.OwnedSongs.Contains(s.Id))
					{
						if (released)
						{
							throw new Failure("PURCHASE_REQUIRED");
						}
						CheckSubscription(a);
					}
					break;
			}
		}

		static void RequireAccount(Account a)
		{
			if (a == null)
			{
				throw new Failure("ACCOUNT_REQUIRED");
			}
		}

		static void CheckSubscription(Account a)
		{
			RequireAccount(a);
			if (!a.SubscriptionExpiration.HasValue)
			{
				throw new Failure("SUBSCRIPTION_REQUIRED");
			}
			if (a.SubscriptionExpiration.Value < DateTime.UtcNow)
			{
				throw new Failure("SUBSCRIPTION_EXPIRED");
			}
		}

		#endregion

		#region Scores

		/// <summary>
		/// sync_score: UA &amp;chart_id=&amp;version=&amp;scoring_version=&amp;grade=&amp;best_grade=&amp;points=... and the get_* flags.
		/// Keeps the user's best (points is the client's best; its grade is best_grade); counts play_count plays and
		/// gives the Xp they earned, which the client sends as play_time (Results_Pending sends its earned coins and
		/// Xp there; a chart's score refresh sends 0 and 0, so it counts nothing); Level is the root of Xp, as the
		/// client's level bar has level L begin at L*L. Answers the best record, Xp, Level, and on request the rank,
		/// leader and rival (overall and among friends).
		/// </summary>
		Response SyncScore(Query q)
		{
			Account a = Session(q);
			int chartId = q.Int("chart_id");
			ChartEntry chart = m_Catalog.Charts.FirstOrDefault(c => c.Id == chartId);
			if (chart == null)
			{
				throw new Failure(Keys.InvalidParameters);
			}
			uint scoringVersion = q.UInt("scoring_version");
			uint points = q.UInt("points");
			Score best = m_Records.Scores.FirstOrDefault(s => s.UserId == a.Id && s.ChartId == chartId && s.ScoringVersion == scoringVersion);
			if (best == null)
			{
				best = new Score { Id = m_Records.NextId(), UserId = a.Id, ChartId = chartId, ScoringVersion = scoringVersion };
				m_Records.Scores.Add(best);
			}
			if (points >= best.Points)
			{
				best.Points = points;
				best.Version = q.UInt("version");
				best.Grade = int.TryParse(q["best_grade"], out int grade) ? grade : 0;
				best.MaxCombo = q.UInt("max_combo");
				best.TapHits = q.UInt("tap_hits");
				best.TapHitPercentage = q.Float("tap_hits_percentage");
				best.LateTiming = q.Float("late_timing");
				best.EarlyTiming = q.Float("early_timing");
				best.Timing = q.Float("timing");
				best.Placement = q.Float("placement");
			}
			uint playCount = q.UInt("play_count");
			if (playCount > 0)
			{
				if (!m_Records.Plays.TryGetValue(chart.Song.Id, out List<DateTime> plays))
				{
					m_Records.Plays[chart.Song.Id] = plays = new List<DateTime>();
				}
				plays.AddRange(Enumerable.Repeat(DateTime.UtcNow, (int)playCount));
				a.Xp += q.Float("play_time");
				a.Level = Math.Max(a.Level, (uint)Math.Sqrt(a.Xp));
			}
			a.TotalRankedScore = RankedScore(a);

			Xml x = new Xml().ChartHighScore(best).El("Xp", a.Xp).El("Level", a.Level);
			List<Score> board = m_Records.Board(chartId, scoringVersion);
			List<Score> friends = m_Records.Board(chartId, scoringVersion, m_Records.Circle(a));
			if (q.Flag("get_rank"))
			{
				x.El("Rank", board.IndexOf(best) + 1).El("TotalRanked", board.Count);
			}
			if (q.Flag("get_leader"))
			{
				Standing(x, "Leader", board.FirstOrDefault());
			}
			if (q.Flag("get_friend_leader"))
			{
				Standing(x, "FriendLeader", friends.FirstOrDefault());
			}
			if (q.Flag("get_rival"))
			{
				Standing(x, "Rival", Above(board, best));
			}
			if (q.Flag("get_friend_rival"))
			{
				Standing(x, "FriendRival", Above(friends, best));
			}
			return Ok(x);
		}

		/// <summary>The sum of the user's best points on the charts of songs that rank globally.</summary>
		uint RankedScore(Account a)
		{
			return (uint)m_Records.Scores.Where(s => s.UserId == a.Id)
				.Where(s => m_Catalog.Charts.Any(c => c.Id == s.ChartId && c.Song.RankGlobally))
				.GroupBy(s => s.ChartId).Sum(g => (long)g.Max(s => s.Points));
		}

		static Score Above(List<Score> board, Score mine)
		{
			int i = board.IndexOf(mine);
			return i > 0 ? board[i - 1] : null;
		}

		void Standing(Xml x, string tag, Score s)
		{
			if (s != null)
			{
				Account owner = m_Records.FindAccount(s.UserId);
				x.Open(tag).El("Username", owner.Username).El("Points", s.Points).El("Flag", owner.Flag).Close(tag);
			}
		}

		/// <summary>get_chart_high_scores / get_chart_friend_high_scores: &amp;chart_id=&amp;scoring_version=&amp;first=(rank, from 1)&amp;max=.</summary>
		Response ChartHighScores(Query q, bool friendsOnly)
		{
			HashSet<int> only = friendsOnly ? m_Records.Circle(Session(q)) : null;
			List<Score> board = m_Records.Board(q.Int("chart_id"), q.UInt("scoring_version"), only);
			Xml x = new Xml();
			foreach (Score s in Page(board, q))
			{
				Account owner = m_Records.FindAccount(s.UserId);
				x.Open("HighScore").El("Username", owner.Username).El("Flag", owner.Flag).El("Points", s.Points).El("Grade", s.Grade).Close("HighScore");
			}
			return Ok(x);
		}

		/// <summary>get_overall_high_scores: &amp;first=&amp;max=; accounts by their ranked score.</summary>
		Response OverallHighScores(Query q)
		{
			Xml x = new Xml();
			foreach (Account a in Page(m_Records.Ranking(), q))
			{
				x.Open("HighScore").El("Username", a.Username).El("Flag", a.Flag).El("Points", a.TotalRankedScore).Close("HighScore");
			}
			return Ok(x);
		}

		static IEnumerable<T> Page<T>(List<T> list, Query q)
		{
			int first = Math.Max(1, (int)q.UInt("first", 1));
			return list.Skip(first - 1).Take((int)Math.Min(q.UInt("max"), int.MaxValue));
		}

		#endregion
	}
}
