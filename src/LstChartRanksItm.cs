using UnityEngine;

//================================================================================
// LstChartRanksItm
//================================================================================
/// <summary>
/// One row of a rankings list: the rank it stands for and that rank's entry in the chosen
/// leaderboard of HighScoreMgr, looked up each time it is read, so the row fills in when the
/// page of scores arrives. The row whose entry is past the last score received is the footer.
/// </summary>
public class LstChartRanksItm : ItemList<uint, LstChartRanksItm>.Item
{
	//----------------------------------------------------------------------------
	// GENERAL
	//----------------------------------------------------------------------------
	// UI Elements
	public Label2 LblRank;
	public Label2 LblPlayer;
	public Label2 LblPoints;

	public HighScoreLists ListType;

	public LstChartRanksItm()
	{
		LblRank = new Label2(GetRankText);
		LblPlayer = new Label2(GetPlayerText);
		LblPoints = new Label2(GetPointsText);
	}

	//----------------------------------------------------------------------------
	// DATA
	//----------------------------------------------------------------------------
	public ChartHighScoreItem Entry
	{
		get { return SubSystem<HighScoreMgr>.Instance.GetHighScoreRank(Data, ListType); }
	}

	public bool mIsFooter
	{
		get
		{
			ChartHighScoreItem entry = Entry;
			return entry != null && entry.End;
		}
	}

	//----------------------------------------------------------------------------
	// HELPERS
	//----------------------------------------------------------------------------
	// UI Text
	private string GetRankText()
	{
		return Data.ToString();
	}

	private string GetPlayerText()
	{
		ChartHighScoreItem entry = Entry;
		if (entry == null || entry.End)
		{
			return string.Empty;
		}
		return entry.Loading ? Localize.GetText("LOADING_SCORE") : entry.Username;
	}

	private string GetPointsText()
	{
		ChartHighScoreItem entry = Entry;
		return (entry != null && !entry.Loading) ? entry.Points.ToString() : string.Empty;
	}
}
