using UnityEngine;

/// <summary>
/// Class to encapsulate functionality of the ''Account Settings - Login Succeeded'' panel.
/// </summary>
public class AccountSettings_LoginSucceeded : State<AccountSettings_LoginSucceeded>
{
    // Public Member Fields
    public Label2 LblTitle;
    public Label2 LblMessage;
    public Btn BtnOK;
    
    // Private Member Fields
    private static Label2.GetText __FN_GetTitle = delegate ()
    {
        // These static delegates are shared by all instances; each key is resolved through
        // Localize when its delegate is called.
        return Localize.GetText("ACCOUNT_LOGIN_SUCCEEDED_TITLE");
    };
    private static Label2.GetText __FN_GetMessage = delegate ()
    {
        return Localize.GetText("ACCOUNT_LOGIN_SUCCEEDED_MSG");
    };
    private static Label2.GetText __FN_GetOK = delegate ()
    {
        return Localize.GetText("OK_BTN");
    };


    // Public Member Functions

    public override void Init (StateMachine sm)
    {
        base.Init(sm);

        // Initialize with safety values
        this.LblTitle = new Label2(__FN_GetTitle);
        this.LblMessage = new Label2(__FN_GetMessage);
        // The Btn argument is ignored and the press just calls OnOk.
        this.BtnOK = new Btn(new Label2(__FN_GetOK), (b) => { OnOk(); });

        // Register mash button to prevent accidental double-clicks 
        MashButtonRegistry.RegisterMashButton(this.BtnOK, 0.0f, 5.0f, 0.5f, 2.0f);
    }
    /// <summary>
    /// After the announcer, entry moves straight on to Inactive, so this panel does not wait for
    /// OK. OnOk leads to the same place.
    /// </summary>
    public override void EnterState (StateBase priorState)
    {
        base.EnterState(priorState);

        // Play announcer
        if (!AutoUpdate.Instance.IsActive) SubSystem<AudioMgr>.Instance.Announcer.LoginSucceeded.Play();

        // Go to the ''Account Settings - Inactive'' panel
        StateMachine.GotoState(AccountSettings_Inactive.Instance);
    }
    public void OnOk ()
    {
        // Go to the ''Account Settings - Inactive'' panel
        StateMachine.GotoState(AccountSettings_Inactive.Instance);
    }
}
