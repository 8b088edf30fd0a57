using UnityEngine;

/// <summary>
/// Class to encapsulate the functionality of the ''Account Settings - Recover Password'' panel.
/// </summary>
public class AccountSettings_RecoverPassword : CredentialsBase<AccountSettings_RecoverPassword>
{
    // Public Member Fields
    public Label2 LblTitle;
    public Label2 LblSubTitle;
    public Label2 LblMessage;
    public Label2 LblEmailAddress;
    public Btn BtnRecover;
    public InptFld InptEmailAddress;
    
    // Private Member Fields
    private static Label2.GetText __FN_GetTitle = delegate ()
    {
        return Localize.GetText("ACCOUNT_RECOVER_TITLE");
    };

    private static Label2.GetText __FN_GetSubTitle = delegate ()
    {
        return Localize.GetText("ACCOUNT_RECOVER_SUBTITLE");
    };

    private static Label2.GetText __FN_GetMessage = delegate ()
    {
        return Localize.GetText("ACCOUNT_RECOVER_MSG");
    };

    private static Label2.GetText __FN_GetEmailAddress = delegate ()
    {
        return Localize.GetText("EMAIL_ADDRESS_LBL");
    };

    private static Label2.GetText __FN_GetRecover = delegate ()
    {
        return Localize.GetText("RECOVER_BTN");
    };

    private static Label2.GetText __FN_GetEmailAddressText = delegate ()
    {
        return Localize.GetText("EMAIL_ADDRESS_LBL");
    };


    // Public Member Functions

    public override void Init (StateMachine sm)
    {
        base.Init(sm);

        // These labels are built once in Init, not on each entry.
        this.LblTitle = new Label2(__FN_GetTitle);
        this.LblSubTitle = new Label2(__FN_GetSubTitle);
        this.LblMessage = new Label2(__FN_GetMessage);
        this.LblEmailAddress = new Label2(__FN_GetEmailAddress);
        this.BtnRecover = new Btn(new Label2(__FN_GetRecover), (b) =>
            {
                ChooseRecoverPassword();
            });
        // The field reads and writes this.Email, and its max length is read from EmailMaxLength.
        // Its label button does nothing when pressed.
        this.InptEmailAddress = new InptFld(new Btn(new Label2(__FN_GetEmailAddressText), (b) => { }),
                new InptFld.FieldValue(() =>
                {
                    return this.Email;
                }),
                new InptFld.FieldChanged((text) =>
                {
                    // Set the text
                    this.Email = text;

                    // Set the end valid entry to the end validity
                    this.InptEmailAddress.ValidEntry = this.IsEmailValid;

                    // Set the recover btn, if things are valid ...
                    this.BtnRecover.Enabled = IsRecoverPasswordAvailable;
                }),
                new InptFld.FieldMaxLength(() =>
                {
                    return this.EmailMaxLength;
                }),
                false);
    }


    // Private Member Fields
    private bool IsRecoverPasswordAvailable
    {
        get { return this.IsEmailValid; }
    }

    /// <summary>
    /// A validity change enables Recover on a valid email alone.
    /// </summary>
    protected override void UpdateValidity ()
    {
        base.UpdateValidity();

        // Set the button enabled if the email is valid
        this.BtnRecover.Enabled = this.IsEmailValid;
    }

    /// <summary>
    /// Both handlers are added for the request. Whichever callback fires removes both, so success
    /// and failure are never both handled for one pairing.
    /// </summary>
    public void ChooseRecoverPassword ()
    {
        // Handle responses
        SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded += OnRecoverSucceeded;
        SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed += OnRecoverFailed;

        // Execute request
        SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.Execute(this.Email);
    }

    /// <summary>
    /// Configure runs before the transition so the succeeded panel has the address when it builds
    /// its message.
    /// </summary>
    protected void OnRecoverSucceeded(bool updateAvailable)
    {
        // Remove event handlers (do it immediately)
        SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded -= OnRecoverSucceeded;
        SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed -= OnRecoverFailed;

        // Configure succeeded state
        AccountSettings_RecoverPasswordSucceeded.Instance.Configure(this.Email);

        // Transition to recover succeeded state
        StateMachine.GotoState(AccountSettings_RecoverPasswordSucceeded.Instance);
    }

    /// <summary>
    /// The server's reason text and the email are passed on before the transition, so the failed
    /// panel has both on entry.
    /// </summary>
    protected void OnRecoverFailed(int resultCode, string reason, bool cached)
    {
        // Remove event handlers (do it immediately)
        SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded -= OnRecoverSucceeded;
        SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed -= OnRecoverFailed;

        // Configure error messages
        AccountSettings_RecoverPasswordFailed.Instance.Configure(reason, this.Email);

        // Transition to recover failed state
        StateMachine.GotoState(AccountSettings_RecoverPasswordFailed.Instance);
    }

    /// <summary>
    /// Back always returns to Login, whatever state led here.
    /// </summary>
    protected override void OnBackPressed()
    {
        // Transition to login state
        StateMachine.GotoState(AccountSettings_Login.Instance);
    }
}
