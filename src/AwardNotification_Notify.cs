/*
 * Displays one dequeued award notification for a limited time. Configure stores the award link.
 * EnterState resets the countdown to MaxDisplayTime and re-enables the details button, and Update
 * counts down by frame time, returning to AwardNotification_Ready when the time runs out. Pressing
 * the details button passes the same link to AwardNotification_Details and switches there. All
 * label getters and bonus properties dereference awardLink directly, so Configure must run before
 * labels are drawn or these properties are read.
 */
using UnityEngine;

public class AwardNotification_Notify : State<AwardNotification_Notify>
{
    #region Editor Fields

    public float MaxDisplayTime = 4.0f;
    public Label2 LblTitle;
    public Label2 LblDesc;
    public Label2 LblViewInfo;
    public Label2 LblOnlineBonus;
    public Label2 LblXpBonus;
    public Label2 LblCoinBonus;
    public Label2 LblUnlockBonus;
    public Btn BtnViewDetails;

    #endregion

    #region Member Variables

    protected float displayTimeRemaining = 0.0f;
    protected DbRecordLink<DbAward> awardLink;

    #endregion

    #region BaseState

    public bool HasAnyBonus
    {
        get
        {
            // HasDisplayedXp can only be true when HasXpGain is also true, so XP is decided here
            // through HasXpGain. The coin multiplier is not counted.
            return HasDisplayedXp || HasXpGain || HasUnlockBonus;
        }
    }

    public bool HasDisplayedXp
    {
        get
        {
            DbAward award = awardLink.record;
            // This compares the whole percent shown in the XP label. For example, XpPercent 0.004
            // gives 0.4, which floors to 0, so this is false while HasXpGain is true.
            return award.NotNull() && Mathf.FloorToInt(award.XpPercent * 100.0f) > 0;
        }
    }

    public bool HasXpGain
    {
        get
        {
            DbAward award = awardLink.record;
            return award.NotNull() && award.XpPercent > 0.0f;
        }
    }

    public bool HasUnlockBonus
    {
        get
        {
            DbAward award = awardLink.record;
            return award.NotNull() && (int)award.UnlockBonusQty > 0;
        }
    }

    public override void Init(StateMachine sm)
    {
        base.Init(sm);
        LblTitle = new Label2(LblTitle_GetText);
        LblDesc = new Label2(LblDesc_GetText);
        LblViewInfo = new Label2(delegate { return Localize.GetText("PRESS_TO_VIEW_DETAILS_LBL"); });
        LblOnlineBonus = new Label2(delegate { return Localize.GetText("ONLINE_BONUS_LBL"); });
        LblXpBonus = new Label2(LblXpBonus_GetText);
        LblCoinBonus = new Label2(LblCoinBonus_GetText);
        LblUnlockBonus = new Label2(LblUnlockBonus_GetText);
        BtnViewDetails = new Btn(new Label2(delegate { return Localize.GetText("AWARD_NOTIFICATION_VIEW_DETAILS"); }), (Btn pressed) =>
                                                                                                                    {
                                                                                                                        // Acts only when the pressed button is this one,
                                                                                                                        // then disables it so the press switches state once
                                                                                                                        // per entry.
                                                                                                                        if(BtnViewDetails == pressed)
                                                                                                                        {
                                                                                                                            pressed.Enabled = false;
                                                                                                                            State<AwardNotification_Details>.Instance.Configure(awardLink);
                                                                                                                            StateMachine.GotoState(State<AwardNotification_Details>.Instance);
                                                                                                                        }
                                                                                                                    });
    }

    private string LblTitle_GetText()
    {
        DbAward award = awardLink.record;
        return award.NotNull() ? Localize.GetText(award.Title) : string.Empty;
    }

    private string LblDesc_GetText()
    {
        DbAward award = awardLink.record;
        return award.NotNull() ? Localize.GetText(award.Description) : string.Empty;
    }

    private string LblXpBonus_GetText()
    {
        DbAward award = awardLink.record;
        // For example, XpPercent 0.25 gives 25 and the text "+25 XP". Fractions of a percent are
        // dropped by the floor.
        return award.NotNull() ? string.Concat("+", Mathf.FloorToInt(award.XpPercent * 100.0f), " XP") : string.Empty;
    }

    private string LblCoinBonus_GetText()
    {
        DbAward award = awardLink.record;
        // The multiplier is appended in its default string form after "x ".
        return award.NotNull() ? string.Concat("x ", award.CoinMultiplier) : string.Empty;
    }

    private string LblUnlockBonus_GetText()
    {
        DbAward award = awardLink.record;
        return award.NotNull() ? string.Concat("+", Localize.GetText("UNLOCK_BONUS")) : string.Empty;
    }

    protected override void Update()
    {
        base.Update();

        //Countdown to hide
        displayTimeRemaining -= Time.deltaTime;
        // Zero or below ends the display, and the clamp keeps the value at zero until EnterState
        // sets it again. With MaxDisplayTime 4, the state leaves on the frame where about four
        // seconds of frame time have added up.
        if (displayTimeRemaining <= 0.0f)
        {
            displayTimeRemaining = 0.0f;
            StateMachine.GotoState(State<AwardNotification_Ready>.Instance);
        }
    }

    #endregion

    #region Configuration
    
    public void Configure(DbRecordLink<DbAward> dbAwardLink)
    {
        awardLink = dbAwardLink;
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        displayTimeRemaining = MaxDisplayTime;
        BtnViewDetails.Enabled = true;
    }

    #endregion
}
