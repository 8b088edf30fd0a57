/*
 * Asks the user to confirm continuing as a guest. Yes logs the current account out, logs an
 * analytics event and jumps to the finished state by name. The back button, relabelled No, logs
 * its own event and returns to the options screen. The widgets are built and BtnYes is registered
 * with MashButtonRegistry once, in Init.
 */
using UnityEngine;

public class SetupAccount_Guest : Common_Back<SetupAccount_Guest>
{
    public Label2 LblTitle;
    public Label2 LblMessage;
    public Btn BtnYes;

    public override void Init(StateMachine sm)
    {
        base.Init(sm);

        LblTitle = new Label2(() => Localize.GetText("SETUP_ACCOUNT_GUEST_TITLE"));
        LblMessage = new Label2(() => Localize.GetText("SETUP_ACCOUNT_GUEST_MSG"));
        BtnYes = new Btn(new Label2(() => Localize.GetText("YES_BTN")), (Btn buttonPressed) => OnOk());

        MashButtonRegistry.RegisterMashButton(BtnYes, 0f, 5f, 0.5f, 2f);
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);

        // Both buttons are forced into cooldown on every entry, before the announcer prompt plays.
        BtnYes.ForceCooldown();
        BtnBack.ForceCooldown();

        AudioMgr.Instance.Announcer.AreYouSure.Play();
    }

    /// <summary>
    /// The logout request is executed before the analytics event and the state change.
    /// </summary>
    public void OnOk()
    {
        // Log the user out
        UserAccountMgr.Instance.LogoutRequest.Execute();

        // Continue
        AnalyticsMgr.Instance.LogEvent(new EventHitBuilder().SetEventCategory("SetupAccount_Guest").SetEventAction("OK"));
        StateMachine.GotoState("SetupAccount_Finished");
    }

    /// <summary>
    /// Only the text of the inherited back button changes here. The press is still handled by
    /// OnBackPressed.
    /// </summary>
    protected override string GetBackButtonText()
    {
        return Localize.GetText("NO_BTN");
    }

    protected override void OnBackPressed()
    {
        AnalyticsMgr.Instance.LogEvent(new EventHitBuilder().SetEventCategory("SetupAccount_Guest").SetEventAction("Back"));
        StateMachine.GotoState("SetupAccount_Options");
    }
}
