/*
 * Checks every cached award definition against the player's client-side stats and marks the awards
 * that are met as given. CheckAwards starts CheckAwardsRoutine. That routine walks each
 * collection's awards that are not yet flagged in the local data store. It runs
 * EvaluatePredicateRoutine once per predicate, and that routine writes its verdict through a
 * Ref<bool> built with Compare. An award that passes is logged to analytics, flagged under its
 * "Award_" key and put on NotificationQueue. Callers then drain the queue through
 * NotificationCount and DequeueNotification. OnCheckAwardsFinished fires at the end of a check for
 * a non-guest user, carrying the trigger flags the check was started with.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CielaSpike;

/// <summary>
/// After checking, earned awards are queued up and we get ready to give them away.
/// </summary>
public class AwardsMgr : SubSystem<AwardsMgr>
{	
	// You can provide an optional callback here for when the award check has finished.
	// triggerFlags are the bit flags of AwardCheckTriggers the check was started with.
	public delegate void CheckAwardsFinishedEvent(AwardCheckTriggers triggerFlags);
	/// <summary>
	/// Invoked once, after every award in the check has been evaluated. A check that exits early
	/// for a guest user never calls it.
	/// </summary>
	public CheckAwardsFinishedEvent 	OnCheckAwardsFinished;
	
	/// <summary>
	/// Holds links to awards granted by a check but not yet taken for display, oldest first. Only
	/// CheckAwardsRoutine adds to it.
	/// </summary>
	protected Queue<DbRecordLink<DbAward>>	NotificationQueue = new Queue<DbRecordLink<DbAward>>();
	public int 								NotificationCount {get{return NotificationQueue.Count;}}
	
	/// <summary>
	/// Bound to this manager in OnInitialized, so it should not be used before the subsystem has
	/// initialized.
	/// </summary>
	public SyncAwardsWebRequest				SyncAwardsRequest = new SyncAwardsWebRequest();
	
	/// <summary>
	/// Queue.Dequeue throws InvalidOperationException when the queue is empty, so check
	/// NotificationCount first.
	/// </summary>
	public DbRecordLink<DbAward> 			DequeueNotification()
	{
		return NotificationQueue.Dequeue();	
	}
	
	/// <summary>
	/// This drops only the pending notifications. The data store flags for those awards remain 1,
	/// so later checks will not queue them again.
	/// </summary>
	public void ClearQueuedNotifications()
	{
		NotificationQueue.Clear();	
	}

	/// <summary>
	/// Runs the base initialization first, then hands this manager to SyncAwardsRequest.
	/// </summary>
	protected override void OnInitialized()
	{
		base.OnInitialized();
		
		SyncAwardsRequest.Init(this);
	}

	/// <summary>
	/// Satisfies the generic base's hook by returning this object itself.
	/// </summary>
	protected override AwardsMgr GetInstance()
	{
		return this;
	}

	/// <summary>
	/// Builds a new list of new AwardCollection wrappers on every read. Callers may change the list
	/// without touching the table, but each read redoes the work.
	/// </summary>
	public List<AwardCollection> AwardCollections{
		get {
			List<AwardCollection> collections = new List<AwardCollection>();
			foreach(DbAwardCollection collection in DbTable<DbAwardCollectionTable, DbAwardCollection>.CachedRecords.ToArray())
			{
				collections.Add(new AwardCollection(collection));
			}
			
			return collections;
		}
	}
	
	/// <summary>
	/// Only starts the coroutine, so it returns true at once, before any award is evaluated and
	/// even for guests. Results arrive later through NotificationQueue and OnCheckAwardsFinished.
	/// </summary>
	public bool CheckAwards(AwardCheckTriggers triggerFlags)
	{
		StartCoroutine(CheckAwardsRoutine(triggerFlags));
		return true; 
	}
	
	protected virtual IEnumerator CheckAwardsRoutine(AwardCheckTriggers triggerFlags)
	{
		// Guests leave before any award is looked at, so nothing is queued, flagged or logged, and
		// no callback fires.
		if( SubSystem<UserAccountMgr>.Instance.IsGuest )
			yield break;
		
		float startTime = Time.time;
		
		// One overview object is shared by every predicate evaluation in this check, so the
		// score-based trackers can see it already filled instead of recalculating.
		ScoreOverviewData overviewData= new ScoreOverviewData();
		overviewData.Reset();
		
		DbAwardCollection[] manyAwardCollections = DbTable<DbAwardCollectionTable, DbAwardCollection>.CachedRecords.ToArray();
		
		List<int> awardIdsToUnlock = new List<int>();
		
		foreach(DbAwardCollection collection in manyAwardCollections)
		{
      // Iterates over an array from ToArray rather than over AwardsInCollection directly.
      DbRecordLink<DbAward>[] awards = collection.AwardsInCollection.ToArray( );
			foreach(DbRecordLink<DbAward> thisAward in awards)
			{
				// A link whose record is null is skipped. So is an award whose "Award_<Id>" value
				// is nonzero; for example, Id 42 reads "Award_42" with a default of 0, and 1 means
				// it was already given.
				DbAward checkAward = thisAward.record;
				// does the accomplishment has a DB record to represent that we've already given this to the player
				// if not, we keep going, if it does, we don't need to try to give it to them again
				if( checkAward != null && SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.DS_LOCALONLY, "Award_"+checkAward.Id, 0) == 0)
				{
					// are we even checking predicates ?
					bool allPredicatesCheckOut = checkAward.Predicates.Count > 0;
          // allPredicatesCheckOut starts as false when the award has no predicates, so such an
          // award never unlocks. Predicates that are null or have no client tracker are skipped
          // without failing the award. For example, an award whose only predicate has Tracker None
          // starts at true and stays true.
          DbRecordLink<DbAwardPredicate>[] predicates = checkAward.Predicates.ToArray( );
					foreach(DbRecordLink<DbAwardPredicate> thisPredicate in predicates)
					{
						// A null record here is passed over, not treated as a failure.
						DbAwardPredicate checkPredicate = thisPredicate.record;
						if(checkPredicate != null && checkPredicate.Tracker != AwardPredicate.ClientSideTracker.None)
						{
							// Defaults to false, so a tracker that matches no branch in
							// EvaluatePredicateRoutine leaves the predicate failed.
							bool predicateMet = false;
							Task task;
							// StartCoroutineAsync, from the CielaSpike thread helper, runs the
							// routine, and yielding on it waits until that routine has finished.
							// Only then is predicateMet read. The Ref<bool> closure is the
							// routine's only way to hand back its verdict.
							yield return this.StartCoroutineAsync( this.EvaluatePredicateRoutine(checkPredicate.Tracker,
                    checkPredicate.ComparisonMethod,
                    checkPredicate.Threshold,
                    overviewData,
                    new Ref<bool>(()=>predicateMet, (val)=>predicateMet = val )),
                    out task
							);

							// if ANY of the predicates fail, the whole package fails
							if(!predicateMet)
							{
								// A single failed predicate decides the award, so the rest are not
								// evaluated. This also avoids extra score overview work.
								allPredicatesCheckOut = false;
								break;
							}
						}
					}
					// The id is recorded as soon as the client-side predicates pass, before the
					// server tracker pass below.
					if( allPredicatesCheckOut )
						awardIdsToUnlock.Add( checkAward.Id );

					// Second pass over the same predicates, looking only at ServerTracker. It does
					// not re-evaluate any client tracker.
					foreach(DbRecordLink<DbAwardPredicate> thisPredicate in predicates)
					{
						DbAwardPredicate checkPredicate = thisPredicate.record;
						if(checkPredicate != null && checkPredicate.ServerTracker != AwardPredicate.ServerSideTracker.None)
						{
							// Any predicate with a server-side tracker keeps the award from being
							// granted here, even though its id is already in awardIdsToUnlock.
							allPredicatesCheckOut = false;
							break;
						}
					}
					// Reached only when every evaluated client predicate passed, the award has at
					// least one predicate, and none of its predicates names a server tracker.
					if( allPredicatesCheckOut  )
					{
						// The back link to the collection may be unset, so the analytics group
						// falls back to "UNKNOWN_COLLECTION".
						DbAwardCollection awardCollection = checkAward.AwardCollection.record;
						
						// log to analytics
						SubSystem<AnalyticsMgr>.Instance.LogEvent
						(
							"Award", 	// the custom category
							awardCollection != null ? awardCollection.Name : "UNKNOWN_COLLECTION", 	// the group this award belongs to
							checkAward.Name,	// the specific award
							0
						);
						
						// flag a database record for this particular award
						SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.DS_LOCALONLY, "Award_"+checkAward.Id, 1);
						
						// enqueue this award to be shown to the user as a notification
						NotificationQueue.Enqueue(thisAward);
					}
				}
			}
		}
		
		// Fires after the whole walk over all collections, with the same flags CheckAwards
		// received.
		if(OnCheckAwardsFinished != null)
			OnCheckAwardsFinished(triggerFlags);
	}
	
	/// <summary>
	/// Similar to a series of if statements to determine what the original score was comparted to the
	/// requirement of the award's criteria.  This function doesn't do any score calculation.
	/// </summary>
	protected IEnumerator EvaluatePredicateRoutine(
		AwardPredicate.ClientSideTracker 	tracker,
		AwardPredicate.ComparisonMethod		method,
		float 								requirement,
		ScoreOverviewData					overviewData,
		Ref<bool>							result)
	{
		// With the CielaSpike thread helper, this moves execution onto Unity's main thread.
		// Everything below reads game subsystems and may call StartCoroutine, which Unity requires
		// on the main thread.
		yield return Ninja.JumpToUnity;

		// Each branch handles one tracker and stores Compare(actual value, requirement, method) in
		// result. A tracker not listed in any branch leaves result untouched, which the caller
		// treats as a failure.
		if(tracker == AwardPredicate.ClientSideTracker.HourOfDay)
		{
			// DateTime.Now is local time, so Hour ranges from 0 to 23. At 21:30 the value is 21,
			// which passes GreaterThanEqual against a requirement of 21.
			result.value = Compare((float)DateTime.Now.Hour, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.DayOfMonth)
		{
			// Day of the month ranges from 1 to 31, in local time.
			result.value = Compare((float)DateTime.Now.Day, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.MonthOfYear)
		{
			// Month ranges from 1 to 12, in local time.
			result.value = Compare((float)DateTime.Now.Month, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.HoursPlayedInARow)
		{
			TimeSpan playedTime = SubSystem<UserAccountMgr>.Instance.Stats.CurrentSessionTime - SubSystem<UserAccountMgr>.Instance.Stats.CurrentSessionStart;
			// Whole hours of the span, days included: 26 hours count as 26.
			result.value = Compare((float)(int)playedTime.TotalHours, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.HoursSinceLastPlay)
		{
			// Uses the gap between the end of the last session and the start of this one,
			// truncated to whole hours. An end at 10:00 and a start at 13:30 the next day gives
			// 27.5 hours, which counts as 27.
			TimeSpan timeSinceLastPlay = SubSystem<UserAccountMgr>.Instance.Stats.CurrentSessionStart - SubSystem<UserAccountMgr>.Instance.Stats.LastSessionEnd;
			result.value = Compare((float)(int)timeSinceLastPlay.TotalHours, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.DaysPlayed)
		{
			TimeSpan playedTime = SubSystem<UserAccountMgr>.Instance.Stats.CurrentSessionTime - SubSystem<UserAccountMgr>.Instance.Stats.CurrentSessionStart;
			// TimeSpan.Days counts only whole days, so a session of 1 day and 23 hours counts as
			// 1.
			result.value = Compare((float)playedTime.Days, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.DaysPlayedInARow)
		{
			// The consecutive-day counter comes straight from the stats, with no date arithmetic
			// here.
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.ConsecutiveDayPlays, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.DaysSinceLastPlay)
		{
			TimeSpan timeSinceLastPlay = SubSystem<UserAccountMgr>.Instance.Stats.CurrentSessionStart - SubSystem<UserAccountMgr>.Instance.Stats.LastSessionEnd;
			// Uses the same gap as HoursSinceLastPlay, counted in whole days. A gap of 47 hours
			// gives 1.
			result.value = Compare((float)timeSinceLastPlay.Days, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.HoursPlayingSongs)
		{
			// This stat is passed without a cast because Compare takes floats.
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Stats.HoursPlayingSongs, requirement, method);
		}
		
		// user is logged in, and has played X songs
		else if(tracker == AwardPredicate.ClientSideTracker.TotalSongPlays)
		{
			// The score overview is calculated only when the shared object is not yet marked
			// ready. The routine waits for CalcScoreOverview, and its callback stores the result
			// in overviewData before the count is read.
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.songsPlayed, requirement, method);
		}
			
		// user is logged in, and has played X total charts
		else if(tracker == AwardPredicate.ClientSideTracker.TotalChartPlays)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			// AllCharts covers every difficulty. The branches that follow read the per-difficulty
			// groups EasyCharts, HardCharts, MasterCharts and WildCharts.
			result.value = Compare((float)overviewData.AllCharts.chartsPlayed, requirement, method);
		}
		
		// user is logged in, and has played X EASY charts
		else if(tracker == AwardPredicate.ClientSideTracker.TotalEasyChartPlays)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.EasyCharts.chartsPlayed, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.TotalHardChartPlays)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.HardCharts.chartsPlayed, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.TotalMasterChartPlays)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.MasterCharts.chartsPlayed, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.TotalWildChartPlays)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.WildCharts.chartsPlayed, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.TotalCustomChartPlays)
		{
			// This tracker always fails, whatever the requirement or comparison method is.
			result.value = false;
		}
		else if(tracker == AwardPredicate.ClientSideTracker.SameSongPlaysInARow)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.ConsecutiveSongPlays, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.SameChartPlayedInARow)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.ConsecutiveChartPlays, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedSongId)
		{
			// Ids are compared as numbers, so Equal with a requirement of 57 passes only when the
			// last played song id is 57.
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedSongId, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedChartId)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedChartId, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedPoints)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedPoints, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedImprovedPoints)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedImprovedPoints, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedGrade)
		{
			// The grade is compared through its underlying integer value, so the requirement must
			// use that same numbering.
			result.value = Compare((float)(int)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedGrade, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedPlacement)
		{
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedPlacement, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedEarlyTiming)
		{
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedEarlyTiming, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedLateTiming)
		{
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedLateTiming, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedMaxCombo)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedMaxCombo, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedDifficuluty)
		{
			// The difficulty is compared through its underlying integer value, in the same way as
			// the grade.
			result.value = Compare((float)(int)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedDifficulty, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedLevel)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedLevel, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.LastPlayedBpm)
		{
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Stats.LastPlayedBpm, requirement, method);
		}
		
		// user is logged in, and has played X FAILED charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountFailed)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			// These single-grade branches count only charts with exactly that grade, taken from
			// the AllCharts totals.
			result.value = Compare((float)overviewData.AllCharts.FailedCount, requirement, method);
		}
		// user is logged in, and has played X D charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountD)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.DCount, requirement, method);
		}
		// user is logged in, and has played X C charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountC)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.CCount, requirement, method);
		}
		// user is logged in, and has played X B charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountB)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.BCount, requirement, method);
		}
		// user is logged in, and has played X A charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountA)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.ACount, requirement, method);
		}
		
		// user is logged in, and has played X UniStar charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountUniStar)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.UniStarCount, requirement, method);
		}
		// user is logged in, and has played X DuStar charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountDuStar)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.DuStarCount, requirement, method);
		}
		// user is logged in, and has played X TriStar charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountTriStar)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.TriStarCount, requirement, method);
		}
		// user is logged in, and has played X QuadStar charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountQuadStar)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.QuadStarCount, requirement, method);
		}
		// user is logged in, and has played X QuintStar charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountQuintStar)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.QuintStarCount, requirement, method);
		}
		// user is logged in, and has played X HexStar charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountHexStar)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			result.value = Compare((float)overviewData.AllCharts.HexStarCount, requirement, method);
		}
		
		// user is logged in, and has played X FAILED or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountFailedOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			// The "or better" branches add up the counts from the named grade through HexStar, in
			// the order Failed, D, C, B, A, UniStar, DuStar, TriStar, QuadStar, QuintStar,
			// HexStar. Because this branch starts at Failed, it counts every graded chart.
			uint count = overviewData.AllCharts.FailedCount
				+ overviewData.AllCharts.DCount
				+ overviewData.AllCharts.CCount
				+ overviewData.AllCharts.BCount
				+ overviewData.AllCharts.ACount
				+ overviewData.AllCharts.UniStarCount
				+ overviewData.AllCharts.DuStarCount
				+ overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X D or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountDOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.DCount
				+ overviewData.AllCharts.CCount
				+ overviewData.AllCharts.BCount
				+ overviewData.AllCharts.ACount
				+ overviewData.AllCharts.UniStarCount
				+ overviewData.AllCharts.DuStarCount
				+ overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X C or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountCOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.CCount
				+ overviewData.AllCharts.BCount
				+ overviewData.AllCharts.ACount
				+ overviewData.AllCharts.UniStarCount
				+ overviewData.AllCharts.DuStarCount
				+ overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X B or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountBOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			// For example, BCount 3, ACount 2 and nothing higher give 5, which passes
			// GreaterThanEqual against a requirement of 5.
			uint count = overviewData.AllCharts.BCount
				+ overviewData.AllCharts.ACount
				+ overviewData.AllCharts.UniStarCount
				+ overviewData.AllCharts.DuStarCount
				+ overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X A or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountAOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.ACount
				+ overviewData.AllCharts.UniStarCount
				+ overviewData.AllCharts.DuStarCount
				+ overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X UniStar or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountUniStarOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.UniStarCount
				+ overviewData.AllCharts.DuStarCount
				+ overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X DuStar or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountDuStarOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.DuStarCount
				+ overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X TriStar or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountTriStarOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.TriStarCount
				+ overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X QuadStar or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountQuadStarOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.QuadStarCount
				+ overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X QuintStar or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountQuintStarOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			uint count = overviewData.AllCharts.QuintStarCount
				+ overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		// user is logged in, and has played X HexStar or better charts
		else if(tracker == AwardPredicate.ClientSideTracker.GradeCountHexStarOrBetter)
		{
			if( !overviewData.dataReady )
				yield return StartCoroutine( SubSystem<UserAccountMgr>.Instance.CalcScoreOverview((data)=>{ overviewData = data; }));
			// The top grade has nothing above it, so this count equals the GradeCountHexStar
			// count.
			uint count = overviewData.AllCharts.HexStarCount;
			
			result.value = Compare((float)count, requirement, method);
		}
		
		else if(tracker == AwardPredicate.ClientSideTracker.UserSignedIn)
		{
			// Maps the signed-in state to a number: 0 for a guest, 1 otherwise. A requirement of 1
			// with Equal therefore passes only for a signed-in user.
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.IsGuest ? 0f : 1f, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.UserXP)
		{
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Experience, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.UserLevel)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Level, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.FacebookPosts)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.FacebookPosts, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.TwitterPosts)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.TwitterPosts, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.GameplaytRestartsInARow)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.ConsecutiveGameplayResets, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.GameplayExitsInARow)
		{
			result.value = Compare((float)SubSystem<UserAccountMgr>.Instance.Stats.ConsecutiveGameplayExists, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.SoundVolume)
		{
			// The volume settings are compared as stored by AudioMgr, so thresholds must use the
			// same scale.
			result.value = Compare(SubSystem<AudioMgr>.Instance.SfxVolumeSetting, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.MusicVolume)
		{
			result.value = Compare(SubSystem<AudioMgr>.Instance.MusicVolumeSetting, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.AnnouncerVolume)
		{
			result.value = Compare(SubSystem<AudioMgr>.Instance.AnnouncerVolumeSetting, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.InputOffset)
		{
			// Reads the gameplay timing setting straight from GameplayMgr, on the same scale it is
			// stored in.
			result.value = Compare(SubSystem<GameplayMgr>.Instance.InputResponseTime, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.VisualOffset)
		{
			result.value = Compare(SubSystem<GameplayMgr>.Instance.VisualOffset, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.GameplayTimeRemaningOnEndOrRestart)
		{
			// These last-game values are taken from the stats as they were recorded.
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Stats.GameplayTimeRemainingOnEnd, requirement, method);
		}
		else if(tracker == AwardPredicate.ClientSideTracker.GameplayRemaningLifebar)
		{
			result.value = Compare(SubSystem<UserAccountMgr>.Instance.Stats.GameplayRemainingLifebar, requirement, method);
		}
	}
	
	/// <summary>
	/// x is the tracked value and y is the award's threshold. The ordering cases are exact float
	/// comparisons, while Equal and NotEqual use Mathf.Approximately, so a stat that reads as
	/// 14.0000001 still equals a requirement of 14. An unrecognized method returns false, which
	/// fails the predicate.
	/// </summary>
	protected bool Compare(float x, float y, AwardPredicate.ComparisonMethod method)
	{
		switch(method)
		{
		case AwardPredicate.ComparisonMethod.LessThan:
			return x<y;
		case AwardPredicate.ComparisonMethod.GreaterThan:
			return x>y;
		case AwardPredicate.ComparisonMethod.LessThanEqual:
			return x<=y;
		case AwardPredicate.ComparisonMethod.GreaterThanEqual:
			return x>=y;
		case AwardPredicate.ComparisonMethod.Equal:
			return Mathf.Approximately(x,y);
		case AwardPredicate.ComparisonMethod.NotEqual:
			return !Mathf.Approximately(x,y);
		default:
			return false;
		}
	}
}
