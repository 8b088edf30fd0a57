using System.Collections.Generic;

/// <summary>
/// Base of the ranking screens. It lists the first ranks of one leaderboard of HighScoreMgr (chosen
/// by TypeOfLeaderboards) for HighScoreMgr's current chart; the swap button leads to the other
/// board, and the jump buttons ask the view to scroll to the top or to the player's own row.
/// </summary>
public abstract class Common_ChartRankings<T> : Common_Back<T> where T : Common_ChartRankings<T>
{
	public delegate void JumpToRankEvent(int rank);

	public event JumpToRankEvent OnJumpToTopRank;
	public event JumpToRankEvent OnJumpToMyRank;

	public const uint RankCount = 100;

	public Label2 LblCatagoryTitle;
	public Label2 LblCatagorySubtitle;
	public Label2 LblRankColumn;
	public Label2 LblPlayerColumn;
	public Label2 LblIconColumn;
	public Btn BtnSwapLeaderboards;
	public Btn BtnJumpToTopRank;
	public Btn BtnJumpToMyRank;
	public ItemList<uint, LstChartRanksItm> LstRanks;

	public override void Init(StateMachine sm)
	{
		base.Init(sm);

		LblCatagoryTitle = new Label2(GetCatagoryTitle);
		LblCatagorySubtitle = new Label2(GetCatagorySubtitle);
		LblRankColumn = new Label2(() => Localize.GetText("RANKINGS_RANK_COLUMN_LBL"));
		LblPlayerColumn = new Label2(() => Localize.GetText("RANKINGS_PLAYER_COLUMN_LBL"));
		LblIconColumn = new Label2(() => Localize.GetText("RANKINGS_ICON_COLUMN_LBL"));
		BtnSwapLeaderboards = new Btn(new Label2(GetSwapLeaderboardLabel), OnSwapLeaderboardsPressed);
		BtnJumpToTopRank = new Btn(new Label2(() => Localize.GetText("RANKINGS_TOP_BTN")), OnJumpToTopRankPressed);
		BtnJumpToMyRank = new Btn(new Label2(() => Localize.GetText("RANKINGS_MY_RANK_BTN")), OnJumpToMyRankPressed);
		LstRanks = new ItemList<uint, LstChartRanksItm>(GetRanks, OnRankItemBuilt);
	}

	public override void EnterState(StateBase priorState)
	{
		BtnSwapLeaderboards.Enabled = true;
		LstRanks.Rebuild();

		base.EnterState(priorState);
	}

	/// <summary>
	/// The leaderboard this screen shows.
	/// </summary>
	protected abstract HighScoreLists TypeOfLeaderboards();

	/// <summary>
	/// The label of the swap button: the name of the board it leads to.
	/// </summary>
	protected abstract string GetSwapLeaderboardLabel();

	protected abstract void OnSwapLeaderboardsPressed(Btn button);

	private string GetCatagoryTitle()
	{
		Chart chart = SubSystem<HighScoreMgr>.Instance.CurrentChart;
		if (TypeOfLeaderboards() == HighScoreLists.Overall || chart == null || chart.LinkedSong == null)
		{
			return Localize.GetText("RANKINGS_LBL");
		}
		return chart.LinkedSong.Title2;
	}

	private string GetCatagorySubtitle()
	{
		Chart chart = SubSystem<HighScoreMgr>.Instance.CurrentChart;
		if (TypeOfLeaderboards() == HighScoreLists.Overall || chart == null)
		{
			return string.Empty;
		}
		return chart.SelectedDifficulty.ToString();
	}

	private List<uint> GetRanks()
	{
		List<uint> ranks = new List<uint>();
		for (uint rank = 1; rank <= RankCount; rank++)
		{
			ranks.Add(rank);
		}
		return ranks;
	}

	private void OnRankItemBuilt(LstChartRanksItm item)
	{
		item.ListType = TypeOfLeaderboards();
	}

	private void OnJumpToTopRankPressed(Btn button)
	{
		if (OnJumpToTopRank != null)
		{
			OnJumpToTopRank(0);
		}
	}

	/// <summary>
	/// Scrolls to the player's own row (the highlighted entry) when it is among the rows received.
	/// </summary>
	private void OnJumpToMyRankPressed(Btn button)
	{
		for (int i = 0; i < LstRanks.Count; i++)
		{
			LstChartRanksItm item = ItemList.CastItem<LstChartRanksItm>(LstRanks.GetItem(i));
			ChartHighScoreItem entry = item.Entry;
			if (entry == null || entry.End)
			{
				return;
			}
			if (entry.Highlight)
			{
				if (OnJumpToMyRank != null)
				{
					OnJumpToMyRank(i);
				}
				return;
			}
		}
	}
}
