/// <summary>
/// A premium song must be bought with coins before it is played. Buy spends the coins when the
/// player has enough, otherwise it opens the marketplace first; Back ends the song-play flow.
/// </summary>
public class PlaySong_RequirePremium : Common_ConfirmDialogBase<PlaySong_RequirePremium>
{
	uint SongCost
	{
		get { return SubSystem<GameplayMgr>.Instance.CurrentSong.RecordSortKey; }
	}

	protected override string GetTitleText()
	{
		return Localize.GetText("REQUIRE_PREMIUM_TITLE");
	}

	protected override string GetMessageText()
	{
		return Localize.GetText("REQUIRE_PREMIUM_MSG").Replace("{1}", SongCost.ToString()).Replace("{2}", SubSystem<UserAccountMgr>.Instance.Coins.ToString());
	}

	protected override string GetOkButtonText()
	{
		return Localize.GetText("BUY_BTN");
	}

	protected override string GetCancelButtonText()
	{
		return Localize.GetText("BACK_BTN");
	}

	protected override void OnOkConfirmed()
	{
		if (SongCost <= SubSystem<UserAccountMgr>.Instance.Coins)
		{
			StateMachine.GotoState(State<PlaySong_BuyingSong>.Instance);
		}
		else
		{
			State<PlaySong_ShowMarketplace>.Instance.Configure(SongCost);
			StateMachine.GotoState(State<PlaySong_ShowMarketplace>.Instance);
		}
	}

	protected override void OnCancelConfirmed()
	{
		StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
	}
}
