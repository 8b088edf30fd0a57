/// <summary>
/// Shows the localized title and description of one award, which is set through Configure before
/// entering. Pressing back returns to AwardNotification_Ready.
/// </summary>
public class AwardNotification_Details : Common_Back<AwardNotification_Details>
{
    #region Editor Fields

    public Label2 LblTitle;
    public Label2 LblDesc;

    #endregion

    protected DbRecordLink<DbAward> awardLink = null;

    #region Overrides

    public override void Init(StateMachine sm)
    {
        base.Init(sm);
        // A null link or a null record yields an empty string instead of a lookup, so the labels
        // can be built and read before Configure runs.
        LblTitle = new Label2(delegate { DbAward award = awardLink != null ? awardLink.record : null; return award.NotNull() ? Localize.GetText(award.Title) : string.Empty; });
        LblDesc = new Label2(delegate { DbAward award = awardLink != null ? awardLink.record : null; return award.NotNull() ? Localize.GetText(award.Description) : string.Empty; });
    }

    protected override void OnBackPressed()
    {
        //This window doesn't remove the currently notified award. It expects the user to hit back when they are ready.
        BtnBack.Enabled = false;
        StateMachine.GotoState(State<AwardNotification_Ready>.Instance);
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        // Re-enables the back button that OnBackPressed disabled, so each visit accepts one back
        // press.
        BtnBack.Enabled = true;
    }

    #endregion

    #region Configuration

    public void Configure(DbRecordLink<DbAward> dbAwardLink)
    {
        awardLink = dbAwardLink;
    }

    #endregion
}
