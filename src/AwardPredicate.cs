/*
 * Names the statistics and comparisons an award condition can refer to: one enum for stats tracked
 * on the server, one for stats tracked on the client, and six comparison operators. The
 * MonoBehaviour declares nothing but these nested enums. In each tracker enum, every region starts
 * a block at an explicit hundreds value, and the members after it count up by one.
 */
using UnityEngine;

public class AwardPredicate : MonoBehaviour
{
	/// <summary>
	/// The two tracker enums are numbered independently, so one name can map to different integers.
	/// For example, HourOfDay is 201 here but 101 in ClientSideTracker, so an integer from one enum
	/// does not name the same stat in the other.
	/// </summary>
	public enum ServerSideTracker
	{
		None,
		#region IAP Stats
		/// <summary>
		/// A member without an initializer takes the previous value plus one, so CoinsSpent is 102
		/// and SongsBought is 105. Inserting a member mid-block shifts every later implicit value
		/// in that block.
		/// </summary>
		CoinsOnHand = 101,
		CoinsSpent,
		SubcriptionActive,
		SubscriptionLengthNoGap,
		SongsBought,
		#endregion

		#region Time
		HourOfDay = 201,
		DayOfMonth,
		MonthOfYear,
		#endregion

		#region Song Play Statistics
		TotalSongPlays = 301,
		TotalChartsPlayed,
		TotalEasyChartPlays,
		TotalHardChartPlays,
		TotalMasterChartPlays,
		TotalCustomChartPlays,
		LastPlayedSongId = 301,
		LastPlayedChartId,
		LastPlayedPoints = 401,
		LastPlayedGrade,
		LastPlayedPlacement,
		LastPlayedEarlyTiming,
		LastPlayedLateTiming,
		LastPlayedMaxCombo,
		LastPlayedDifficulutyLevel,
		LastPlayedLevel = 407,
        LastPlayedGlobalRank,
		LastPlayedFriendsRank,
		LastPlayedBPM,
		#endregion

		#region Grade Counting
		/// <summary>
		/// Exact-grade counts run from 501 to 511 and the OrBetter counts from 512 to 522, paired
		/// by an offset of 11: GradeCountB is 504 and GradeCountBOrBetter is 515.
		/// </summary>
		GradeCountFailed = 501,
		GradeCountD,
		GradeCountC,
		GradeCountB,
		GradeCountA,
		GradeCountUniStar,
		GradeCountDuStar,
		GradeCountTriStar,
		GradeCountQuadStar,
		GradeCountQuintStar,
		GradeCountHexStar,
		GradeCountFailedOrBetter,
		GradeCountDOrBetter,
		GradeCountCOrBetter,
		GradeCountBOrBetter,
		GradeCountAOrBetter,
		GradeCountUniStarOrBetter,
		GradeCountDuStarOrBetter,
		GradeCountTriStarOrBetter,
		GradeCountQuadStarOrBetter,
		GradeCountQuintStarOrBetter,
		GradeCountHexStarOrBetter,
		#endregion

		#region User Statistics
		UserAccountCreated = 601,
		UserXP = 602,
		UserLevel = 603,
		#endregion 

		#region Editor Statitics
		EditsCreated = 701,
		EditSlots,
		EditsRated,
		HigestEditSongRank,
		HigestEditOverallRank,
		#endregion
		#region Social Stats
		FriendsCount = 801,
		FriendsOfflineCount,
		FriendsOnlineCount,
		#endregion

		#region Global Ranking
		OverallGlobalRanking = 901,
		OverallFriendRanking,
		#endregion
	}

	/// <summary>
	/// Here grade counts start at 401 rather than 501 and the 600 range is unused, so the server
	/// enum's block boundaries do not apply to these values.
	/// </summary>
	public enum ClientSideTracker
	{
		None,
		#region Date Time
		HourOfDay = 101,
		DayOfMonth,
		MonthOfYear,
		HoursPlayedInARow = 104,
		HoursSinceLastPlay = 105,
		DaysPlayed = 106,
		DaysPlayedInARow = 107,
		DaysSinceLastPlay = 108,
		HoursPlayingSongs = 109,
		#endregion

		#region Song Play Statistics
		TotalSongPlays = 201,
		TotalChartPlays,
		TotalEasyChartPlays,
		TotalHardChartPlays,
		TotalMasterChartPlays,
		TotalWildChartPlays,
		TotalCustomChartPlays,
		SameSongPlaysInARow = 208,
		SameChartPlayedInARow,
		LastPlayedSongId = 301,
		LastPlayedChartId,
		LastPlayedPoints,
		LastPlayedImprovedPoints,
		LastPlayedGrade,
		LastPlayedPlacement,
		LastPlayedEarlyTiming,
		LastPlayedLateTiming,
		LastPlayedMaxCombo,
		LastPlayedDifficuluty,
		LastPlayedLevel,
		LastPlayedBpm,
		#endregion

		#region Grade Counting
		GradeCountFailed = 401,
		GradeCountD,
		GradeCountC,
		GradeCountB,
		GradeCountA,
		GradeCountUniStar,
		GradeCountDuStar,
		GradeCountTriStar,
		GradeCountQuadStar,
		GradeCountQuintStar,
		GradeCountHexStar,
		GradeCountFailedOrBetter,
		GradeCountDOrBetter,
		GradeCountCOrBetter,
		GradeCountBOrBetter,
		GradeCountAOrBetter,
		GradeCountUniStarOrBetter,
		GradeCountDuStarOrBetter,
		GradeCountTriStarOrBetter,
		GradeCountQuadStarOrBetter,
		GradeCountQuintStarOrBetter,
		GradeCountHexStarOrBetter,
		#endregion

		#region Player Statistics
		UserXP = 501,
		UserLevel,
		UserSignedIn,
		#endregion

		#region Social Statistic
		FacebookPosts = 701,
		TwitterPosts,
		#endregion 

		#region Preference
		SoundVolume = 801,
		MusicVolume,
		AnnouncerVolume,
		InputOffset,
		VisualOffset,
		#endregion

		#region Gameplay Stats
		GameplaytRestartsInARow = 901,
		GameplayExitsInARow,
		GameplayFailsInARow,
		GameplayBrokenComboCount,
		GameplayTimeRemaningOnEndOrRestart,
		GameplayRemaningLifebar,
		#endregion
	}

	/// <summary>
	/// The operators have no initializers, so they are numbered 0 through 5 in the order shown,
	/// from LessThan as 0 to NotEqual as 5.
	/// </summary>
	public enum ComparisonMethod
	{
		LessThan,
		LessThanEqual,
		GreaterThan,
		GreaterThanEqual,
		Equal,
		NotEqual
	}

}
