/// <summary>
/// Class to encapsulate functionality of the ''Account Settings - Logout'' panel.
/// </summary>
public class AccountSettings_Logout : Common_Back<AccountSettings_Logout>
{
    // Public Member Fields
    public Label2 LblTitle;
    public Label2 LblMessage;
    public Btn BtnYes;
    
    // Private Member Fields
    private static Label2.GetText __FN_GetTitle = delegate ()
    {
        return Localize.GetText("LOGOUT_TITLE");
    };
    private static Label2.GetText __FN_GetMessage = delegate ()
    {
        return Localize.GetText("LOGOUT_MSG");
    };
    private static Label2.GetText __FN_GetYes = delegate ()
    {
        return Localize.GetText("YES_BTN");
    };


    // Public Member Functions

    public override void EnterState (StateBase priorState)
    {
        // Play SFX and Announcer
        SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
        SubSystem<AudioMgr>.Instance.Announcer.AreYouSure.Play();

        // Open sounds start before base entry; ExitState plays the close sound before base exit.
        base.EnterState(priorState);
    }

    public override void ExitState (StateBase nextState)
    {
        // Play SFX 
        SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();

        base.ExitState(nextState);
    }

    public override void Init (StateMachine sm)
    {
        base.Init(sm);

        // Initialize with safety values
        this.LblTitle = new Label2(__FN_GetTitle);
        this.LblMessage = new Label2(__FN_GetMessage);
        this.BtnYes = new Btn(new Label2(__FN_GetYes), (b) => { ChooseOK(); });
    }

    /// <summary>
    /// The logout request is issued and the panel leaves at once, without waiting for any response.
    /// </summary>
    public void ChooseOK ()
    {
        // Logout the player
        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
        // The tutorial flag is cleared right after the logout request is issued.
        SubSystem<UserAccountMgr>.Instance.IsTutorialRequired = false;

        // Play SFX
        SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

        // Make this panel inactive
        StateMachine.GotoState(AccountSettings_Inactive.Instance);
    }

    /// <summary>
    /// Back is the "No" answer. It plays the same sound and goes to the same place as ChooseOK, but
    /// does not log out.
    /// </summary>
    protected override void OnBackPressed()
    {
        SubSystem<AudioMgr>.Instance.SFX.Yes.Play();

        StateMachine.GotoState(AccountSettings_Inactive.Instance);
    }


    // Protected Member Functions

    protected override string GetBackButtonText ()
    {
        // The back button reads "No", so it is the decline choice of this Yes/No prompt.
        return Localize.GetText("NO_BTN");
    }
}
