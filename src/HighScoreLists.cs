/// <summary>
/// The three leaderboards: everyone on a chart, the player's friends on a chart, and everyone by
/// their total ranked score.
/// </summary>
public enum HighScoreLists
{
	Global,
	Friends,
	Overall
}
