/*
 * Presents three account-setup choices and routes to the new-account, login or guest panels. Fresh
 * labels and buttons are built on every entry, each label pulling its text through a static
 * getter, while the mash-button registrations made once in Init reach the buttons through the
 * fields. Each choice logs an analytics event under the "AccountSettings" category before changing
 * state.
 */
using UnityEngine;

/// <summary>
/// Class to encapsulate functionality of the ''Account Settings - Options'' panel.
/// </summary>
public class AccountSettings_Options : State<AccountSettings_Options>
{
    // Public Member Fields
    public Label2 LblTitle;
    public Label2 LblMessage;
    public Btn BtnNewAccount;
    public Btn BtnExistingAccount;
    public Btn BtnPlayAsGuest;


    // Private Member Fields
    private static Label2.GetText __FN_GetTitle = delegate ()
    {
        // Each getter calls Localize.GetText when invoked rather than caching, so a label gets the
        // text for whatever language is active when it asks.
        return Localize.GetText("SETUP_ACCOUNT_OPTIONS_TITLE");
    };
    private static Label2.GetText __FN_GetMessage = delegate ()
    {
        return Localize.GetText("SETUP_ACCOUNT_OPTIONS_MSG");
    };
    private static Label2.GetText __FN_GetNewAccount = delegate ()
    {
        return Localize.GetText("NEW_ACCOUNT_BTN");
    };
    private static Label2.GetText __FN_GetExistingAccount = delegate ()
    {
        return Localize.GetText("EXISTING_ACCOUNT_BTN");
    };
    private static Label2.GetText __FN_GetPlayAsGuest = delegate ()
    {
        return Localize.GetText("PLAY_AS_GUEST_BTN");
    };


    // Public Member Functions

    public override void Init (StateMachine sm)
    {
        base.Init (sm);

        // Register mash button to prevent accidental double-clicks 
        // The buttons are made anew on each entry, so each registration presses the current one.
        MashButtonRegistry.RegisterMashButton(() => this.BtnNewAccount.Press(), 0.0f, 5.0f, 0.5f, 2.0f);
        MashButtonRegistry.RegisterMashButton(() => this.BtnExistingAccount.Press(), 0.0f, 5.0f, 0.5f, 2.0f);
        MashButtonRegistry.RegisterMashButton(() => this.BtnPlayAsGuest.Press(), 0.0f, 5.0f, 0.5f, 2.0f);
    }

    public override void EnterState (StateBase priorState)
    {
        // Initialize the UI
        this.LblTitle = new Label2(__FN_GetTitle);
        this.LblMessage = new Label2(__FN_GetMessage);
        // Handlers are passed as method groups, and each ignores the Btn it receives.
        this.BtnNewAccount = new Btn(new Label2(__FN_GetNewAccount), OnNewAccount);
        this.BtnExistingAccount = new Btn(new Label2(__FN_GetExistingAccount), OnExistingAccount);
        this.BtnPlayAsGuest = new Btn(new Label2(__FN_GetPlayAsGuest), OnPlayAsGuest);

        // The base entry runs only after the new labels and buttons are assigned, so anything it
        // does with them sees this entry's objects.
        base.EnterState(priorState);
    }

    public void OnNewAccount (Btn btn)
    {
        // The event is logged before GotoState, so it is recorded even if entering the next panel
        // moves on again.
        SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings").SetEventAction("NewAccount"));
        // NewAccount and Login both record this panel as their prior state, so Back from either
        // returns here.
        StateMachine.GotoState(AccountSettings_NewAccount.Instance);
    }

    public void OnExistingAccount (Btn btn)
    {
        SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings").SetEventAction("ExistingAccount"));
        StateMachine.GotoState(AccountSettings_Login.Instance);
    }

    public void OnPlayAsGuest (Btn btn)
    {
        SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("AccountSettings").SetEventAction("PlayAsGuest"));
        StateMachine.GotoState(AccountSettings_Guest.Instance);
    }
}
