
/// <summary>
/// Confirmation dialog shown after a song purchase succeeds. Entering plays the coin sound and logs
/// an analytics event, and pressing OK returns to song validation.
/// </summary>
public class PlaySong_BuySongSucceeded : Common_ErrorBase<PlaySong_BuySongSucceeded>
{
    public PlaySong_BuySongSucceeded()
        : base()
    {
    }

    override protected string GetTitleText()
    {
        return Localize.GetText("SONG_TRANSACTION_SUCCEEDED_TITLE");
    }

    override protected string GetMessageText()
    {
        // Fills the "{66}" placeholder with the username and "{1}" with the current song's Title2.
        // A placeholder that is absent from the localized text leaves the text unchanged.
        return Localize.GetText("SONG_TRANSACTION_SUCCEEDED_MSG").Replace("{66}", SubSystem<UserAccountMgr>.Instance.Username).Replace("{1}", SubSystem<GameplayMgr>.Instance.CurrentSong.Title2);
    }

    override protected void ProcessOkPress()
    {
        base.ProcessOkPress();

        StateMachine.GotoState(PlaySong_Validate.Instance);
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        //-- Log an event for the successful song purchase.
        SubSystem<AudioMgr>.Instance.SFX.CoinsUsed.Play();
        // The event value is the song's RecordSortKey cast to long, and custom dimension 1 carries
        // the user id.
        SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("BuySong").SetEventAction("RequestSucceeded").SetEventLabel(SubSystem<GameplayMgr>.Instance.CurrentSong.FileName).SetEventValue((long)SubSystem<GameplayMgr>.Instance.CurrentSong.RecordSortKey).SetCustomDimension(1, SubSystem<UserAccountMgr>.Instance.UserId.ToString()));
    }
}
