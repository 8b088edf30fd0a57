/// <summary>
/// Confirm dialog that plays the announcer's buy-subscription cue on entry. The title and button
/// labels come from localized text. The message depends on IsMonkeyPlusExpired: when it is true,
/// the expired message's "{66}" placeholder is replaced with DaysSincePlusExpired; otherwise the
/// required message is shown. OK moves to PlaySong_WaitForSubscription, and cancel moves to
/// PlaySong_Inactive.
/// </summary>
public class PlaySong_RequireSubscription : Common_ConfirmDialogBase<PlaySong_RequireSubscription>
{
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        var cue = SubSystem<AudioMgr>.Instance.Announcer.PromptBuySubscriptionContent;
        cue.Play(null);
    }

    protected override string GetTitleText()
    {
        return Localize.GetText("REQUIRE_SUBSCRIPTION_TITLE");
    }

    protected override string GetMessageText()
    {
        if (SubSystem<UserAccountMgr>.Instance.IsMonkeyPlusExpired)
        {
            return Localize.GetText("REQUIRE_SUBSCRIPTION_EXPIRED_MSG").Replace("{66}", SubSystem<UserAccountMgr>.Instance.DaysSincePlusExpired);
        }
        return Localize.GetText("REQUIRE_SUBSCRIPTION_REQUIRED_MSG");
    }

    protected override string GetOkButtonText()
    {
        return Localize.GetText("MARKETPLACE_BTN");
    }

    protected override string GetCancelButtonText()
    {
        return Localize.GetText("BACK_BTN");
    }

    protected override void OnOkConfirmed()
    {
        StateMachine.GotoState(State<PlaySong_WaitForSubscription>.Instance);
    }

    protected override void OnCancelConfirmed()
    {
        StateMachine.GotoState(State<PlaySong_Inactive>.Instance);
    }
}
