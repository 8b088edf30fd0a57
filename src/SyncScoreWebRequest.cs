/*
 * Uploads the result of a played chart, saves the server's high score record back as the local
 * score, and fills optional caller-owned Ref holders with XP, level, rank, leader and rival
 * details. Execute stores the holders in fields and starts the request. PrepareHighScore seeds
 * m_dbHighScore, ParseResponse fills holders and may replace that record, and ProcessResultCode
 * saves the record only when its chart id matches the chart given to Execute. A null holder
 * suppresses the matching get_ flag where one exists and makes ParseResponse skip that value.
 */
using System;
using UnityEngine;
using Game;

using Random = UnityEngine.Random;

public class SyncScoreWebRequest : WebRequest
{
	// score info
	protected Chart CurrentChart = null;

	// other info
	protected UserAccountMgr UserAccount = null;
	/// <summary>
	/// Record that ProcessResultCode saves locally. It starts as HighScoreHolder.Score in
	/// PrepareHighScore, and a ChartHighScore element in the response replaces it.
	/// </summary>
	DbChartHighScore m_dbHighScore = null;

	// rival info
	Ref<string> m_rivalName;
	Ref<uint> m_rivalPoints;
	Ref<Country.Code> m_rivalFlag;

	// friend rival info
	Ref<string> m_friendRivalName;
	Ref<uint> m_friendRivalPoints;
	Ref<Country.Code> m_friendRivalFlag;

	// leader info
	Ref<string> m_leaderName;
	Ref<uint> m_leaderPoints;
	Ref<Country.Code> m_leaderFlag;

	Ref<string> m_friendLeaderName;
	Ref<uint> m_friendLeaderPoints;
	Ref<Country.Code> m_friendLeaderFlag;

	Ref<string> m_friendName;
	Ref<uint> m_friendPoints;
	Ref<Country.Code> m_friendFlag;

	/// <summary>
	/// Holders for rank, XP and level. Rank also adds get_rank=1 to the query, while XP and level
	/// are filled only if the response happens to carry them.
	/// </summary>
	Ref<uint> m_rank;
	Ref<float> m_xp;
	Ref<uint> m_level;

	public enum SyncScoreFailedReason
	{
		Aborted = 1,
		NoConnection = 2,
		NoServer = 3,
		ServerClosed = 4,
		ServerDatabase = 5,
		ServerFormat = 6,
		InvalidParameters = 7,
		SessionInvalid = 8,
		ClientUpdateRequired = 9,
		Unknown = 12,
	};

	public SyncScoreWebRequest() : base() {}
	public override void Init(EnhancedMonoBehavior behavior)
	{
		base.Init(behavior);

		// Caches, in UserAccount, the UserAccountMgr that SubSystemMgr returns for this behaviour.
		UserAccount = SubSystemMgr.Get<UserAccountMgr>(behavior);
	}

	override protected void SetupErrors()
	{
		base.SetupErrors();
	}

	public void Execute(Chart chart, uint playCount, float playTime, Ref<float> refXp = null, Ref<uint> refLevel = null, Ref<uint> refRank = null, Ref<string> refLeaderName = null, Ref<uint> refLeaderPoints = null, Ref<Country.Code> refLeaderFlag = null, Ref<string> refFriendLeaderName = null, Ref<uint> refFriendLeaderPoints = null, Ref<Country.Code> refFriendLeaderFlag = null, Ref<string> refRivalName = null, Ref<uint> refRivalPoints = null, Ref<Country.Code> refRivalFlag = null, Ref<string> refFriendRivalName = null, Ref<uint> refFriendRivalPoints = null, Ref<Country.Code> refFriendRivalFlag = null)
	{
		// Every holder field is overwritten on each call, including with null, so holders passed
		// to an earlier call are never written by this one.
		m_friendLeaderName = refFriendLeaderName;
		m_friendLeaderPoints = refFriendLeaderPoints;
		m_friendLeaderFlag = refFriendLeaderFlag;

		m_leaderName = refLeaderName;
		m_leaderPoints = refLeaderPoints;
		m_leaderFlag = refLeaderFlag;

		m_rivalName = refRivalName;
		m_rivalPoints = refRivalPoints;
		m_rivalFlag = refRivalFlag;

		m_friendRivalName = refFriendRivalName;
		m_friendRivalPoints = refFriendRivalPoints;
		m_friendRivalFlag = refFriendRivalFlag;

		m_rank = refRank;
		m_xp = refXp;
		m_level = refLevel;

		// ProcessResultCode compares the returned record's chart id against this chart, so it must
		// be set before Start.
		CurrentChart = chart;

		// An empty login auth or password is sent as the text invalid, so those parameters are
		// still present.
		string urlRequest = SubSystem<ConnectionMgr>.Instance.UrlRequestAction("sync_score") +
														"&auth=" + (SubSystem<UserAccountMgr>.Instance.LoginAuth.Length > 0 ? SubSystem<UserAccountMgr>.Instance.LoginAuth : "invalid") + 
														"&user_id=" + SubSystem<UserAccountMgr>.Instance.UserId + 
														"&user_pin=" + (SubSystem<UserAccountMgr>.Instance.Password.Length > 0 ? SubSystem<UserAccountMgr>.Instance.Password : "invalid");
			// Grade and best grade are sent as integers, points carries chart.BestPoints, and mode
			// is always 0. In the device model, spaces become underscores, & becomes And, ?
			// becomes a fixed text and + becomes Plus, in that order, so A & B+ becomes
			// A_And_BPlus; an empty model is sent as unknown. Each get_ flag is added when the
			// name or points holder for it is given; passing only a flag holder requests nothing.
			urlRequest +=								"&chart_id=" + chart.ChartId + 
														"&version=" + chart.CachedVersion + 
														"&scoring_version=" + chart.Variant +
														"&grade=" + (int)chart.Grade +
														"&best_grade=" + (int)chart.BestGrade +
														"&points=" + chart.BestPoints + 
														"&max_combo=" + chart.MaxCombo + 
														"&tap_hits_percentage=" + chart.TapHitsPercentage +
														"&tap_hits=" + chart.TapHits + 
														"&late_timing=" + chart.LateTiming + 
														"&early_timing=" + chart.EarlyTiming +
														"&timing=" + chart.Timing +
														"&placement=" + chart.Placement +
														"&mode=" + "0"+
														"&play_count=" + playCount +
														"&play_time=" + playTime +
														"&device_type=" + (!string.IsNullOrEmpty(UnityEngine.SystemInfo.deviceModel) ? UnityEngine.SystemInfo.deviceModel.Replace(" ", "_").Replace("&", "And").Replace("?", "'Qmrk)").Replace("+", "Plus") : "unknown") +												

														(refLeaderName != null || refLeaderPoints != null ? "&get_leader=1" : string.Empty) + 
														(refFriendLeaderName != null || refFriendLeaderPoints != null ? "&get_friend_leader=1" : string.Empty) + 
														(refRivalName != null || refRivalPoints != null ? "&get_rival=1" : string.Empty) + 
														(refFriendRivalName != null || refFriendRivalPoints != null ? "&get_friend_rival=1" : string.Empty) + 
														(refRank != null ? "&get_rank=1" : string.Empty);
		Start(urlRequest, StringHolder.Text);
	}

	override protected int PrepareHighScore()
	{
		// Seeds the record from HighScoreHolder.Score before the base preparation, so a response
		// without a ChartHighScore element leaves this value for ProcessResultCode.
		m_dbHighScore = HighScoreHolder.Score;

		return base.PrepareHighScore();
	}

	override protected int ParseResponse(DbXmlReader reader)
	{
		int result = Succeeded;

		if(reader.tagName == "ChartHighScore")
		{
			if(reader.isOpeningTag)
			{
				// UpdateRecord reads the element into the DbChartHighScore table and returns the
				// record. A null result is logged and returned as ServerFormat, code 6.
				m_dbHighScore = DbRecord<DbChartHighScore>.Table.UpdateRecord(reader, new TimeStamp(false));
				if(m_dbHighScore == null)
				{
					Debug.LogError("DbHighScoreRecord Update Failed");
					return (int)SyncScoreFailedReason.ServerFormat;
				}
			}
		}
		else if(reader.tagName == "Xp")
		{
			if(m_xp != null)
			{
				// Parsed with the invariant culture, so 12.5 reads as 12.5 whatever the device
				// locale; bad text leaves the holder unchanged.
				try { m_xp.value = System.Convert.ToSingle(reader.content, System.Globalization.CultureInfo.InvariantCulture);	} catch(Exception) {}
			}
		}
		else if(reader.tagName == "Level")
		{
			if(m_level != null)
			{
				// A value that is not an unsigned integer, such as -1, throws and leaves the
				// holder unchanged.
				try { m_level.value = System.Convert.ToUInt32(reader.content);	} catch(Exception) {}
			}
		}
		else if(reader.tagName == "Rank")
		{
			if(m_rank != null)
			{
				try { m_rank.value = System.Convert.ToUInt32(reader.content);  } catch(Exception) {}
			}
		}
		else if(reader.tagName == "TotalRanked")
		{

		}

		else if(reader.tagName == "Rival")
		{
			// Reads until the closing Rival tag and fills only the holders the caller passed; the
			// same pattern repeats for FriendRival, Leader and FriendLeader.
			while(reader.Read(false))
			{
				if(reader.tagName == "Rival" && !reader.isOpeningTag) { break; }
				else if(reader.tagName == "Username")
				{
					if(m_rivalName != null)
					{ 
						// String.Clone returns the same immutable instance, so the holder simply
						// shares the reader's text.
						try { m_rivalName.value = (string)reader.content.Clone(); } catch(Exception) {} 
					}
				}
				else if(reader.tagName == "Points")
				{
					if(m_rivalPoints != null)
					{ 
						try { m_rivalPoints.value = System.Convert.ToUInt32(reader.content);	} catch(Exception) {}
					}
				}
				else if(reader.tagName == "Flag")
				{
					if(m_rivalFlag != null)
					{ 
						// Flag text is parsed as a Country.Code name or number. Text that fails to
						// parse sets the holder to Country.Code.WD instead of leaving it
						// unchanged.
						try { m_rivalFlag.value = (Country.Code)Enum.Parse(typeof(Country.Code), reader.content); } catch(Exception) { m_rivalFlag.value = Country.Code.WD; }
					}
				}
			}
		}
		else if(reader.tagName == "FriendRival")
		{
			while(reader.Read(false))
			{
				if(reader.tagName == "FriendRival" && !reader.isOpeningTag) { break; }
				if(reader.tagName == "Username")
				{
					if(m_friendRivalName != null)
					{ 
						try { m_friendRivalName.value = (string)reader.content.Clone(); } catch(Exception) {} 
					}
				}
				else if(reader.tagName == "Points")
				{
					if(m_friendRivalPoints != null)
					{ 
						try { m_friendRivalPoints.value = System.Convert.ToUInt32(reader.content);	} catch(Exception) {}
					}
				}
				else if(reader.tagName == "Flag")
				{
					if(m_friendRivalFlag != null)
					{ 
						try { m_friendRivalFlag.value = (Country.Code)Enum.Parse(typeof(Country.Code), reader.content); } catch(Exception) { m_friendRivalFlag.value = Country.Code.WD; }
					}
				}
			}
		}
		else if(reader.tagName == "Leader")
		{
			while(reader.Read(false))
			{
				if(reader.tagName == "Leader" && !reader.isOpeningTag) { break; }
				else if(reader.tagName == "Username")
				{
					if(m_leaderName != null)
					{ 
						try { m_leaderName.value = (string)reader.content.Clone(); } catch(Exception) {} 
					}
				}
				else if(reader.tagName == "Points")
				{
					if(m_leaderPoints != null)
					{ 
						try { m_leaderPoints.value = System.Convert.ToUInt32(reader.content);	} catch(Exception) {}
					}
				}
				else if(reader.tagName == "Flag")
				{
					if(m_leaderFlag != null)
					{ 
						try { m_leaderFlag.value = (Country.Code)Enum.Parse(typeof(Country.Code), reader.content); } catch(Exception) { m_leaderFlag.value = Country.Code.WD; }
					}
				}
			}
		}
		else if(reader.tagName == "FriendLeader")
		{
			while(reader.Read(false))
			{
				if(reader.tagName == "FriendLeader" && !reader.isOpeningTag) { break; }
				else if(reader.tagName == "Username")
				{
					if(m_friendLeaderName != null)
					{ 
						try { m_friendLeaderName.value = (string)reader.content.Clone(); } catch(Exception) {} 
					}
				}
				else if(reader.tagName == "Points")
				{
					if(m_friendLeaderPoints != null)
					{ 
						try { m_friendLeaderPoints.value = System.Convert.ToUInt32(reader.content);	} catch(Exception) {}
					}
				}
				else if(reader.tagName == "Flag")
				{
					if(m_friendLeaderFlag != null)
					{ 
						try { m_friendLeaderFlag.value = (Country.Code)Enum.Parse(typeof(Country.Code), reader.content); } catch(Exception) { m_friendLeaderFlag.value = Country.Code.WD; }
					}
				}
			}
		}
		return result;
	}

	override protected int ProcessResultCode(int result)
	{
		// Only a successful result is checked here; any other code goes straight to the base
		// class.
		if(result == Succeeded)
		{
			if(m_dbHighScore != null)
			{
				// save locally
				if(m_dbHighScore.chartId == CurrentChart.ChartId)
				{ 
					// A fresh ScoreInfo is reset and then filled from the server record, so any
					// field not copied below keeps its reset value.
					ScoreInfo localScore = new ScoreInfo();
					localScore.Reset();
					localScore.chart = CurrentChart;

					localScore.grade = m_dbHighScore.grade;
					localScore.points = m_dbHighScore.points;
					localScore.maxCombo = m_dbHighScore.maxCombo;
					localScore.tapHitPercentage = m_dbHighScore.tapHitPercentage;
					localScore.tapHits = m_dbHighScore.tapHits;
					localScore.lateTiming = m_dbHighScore.lateTiming;
					localScore.earlyTiming = m_dbHighScore.earlyTiming;
					localScore.timing = m_dbHighScore.timing;
					localScore.placement = m_dbHighScore.placement;

					CurrentChart.SaveLocalScore(localScore);
				}
				else
				{ 
					// A chart id mismatch returns Unknown, code 12, directly, skipping
					// base.ProcessResultCode.
					return (int)SyncScoreFailedReason.Unknown;
				}
			}
		}
		return base.ProcessResultCode(result);
	 }
}
