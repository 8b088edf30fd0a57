/// <summary>
/// One row of a machine leaderboard: a location's best points. A new item is a placeholder with
/// Loading set until the response fills it; End marks the rows past the last one received.
/// </summary>
public class MachineHighScoreItem
{
	public string LocationName = string.Empty;

	public uint Points;

	public Location.Region Region;

	public bool Loading = true;

	public bool End;
}
