/*
 * Account-registration form state built on the credential storage of CredentialsBase. Init wires
 * each label, the newsletter toggle, the register button and four input fields to getter and
 * setter callbacks. Every edit therefore goes through a Set* method that stores the value, marks
 * the field valid or invalid, and recomputes whether Register is enabled. EnterState may wipe the
 * fields, forces the newsletter box on and logs out any non-guest user. OnRegister saves the
 * entered credentials to the system data store under the keys that Common_CreatingAccountBase
 * reads, and logs analytics.
 */
using System;
using UnityEngine;

public abstract class Common_CreateAccountBase<T> : CredentialsBase<T> where T : Common_CreateAccountBase<T>
{
    /// <summary>
    /// The text-getter delegates are static and are created once, on the first Init. Statics in a
    /// generic class are separate for each closed type, so each T gets its own set, shared by all
    /// of its instances.
    /// </summary>
    private static Label2.GetText titleLabelText;
    private static Label2.GetText subTitleLabelText;
    private static Label2.GetText requiredInfoHeaderLabelText;
    private static Label2.GetText requiredInfoDescLabelText;
    private static Label2.GetText newsletterHeaderLabelText;
    private static Label2.GetText newsletterDescLabelText;
    private static Label2.GetText newsletterToggleLabelText;
    private static Label2.GetText registerButtonLabelText;
    private static Label2.GetText usernameLabelText;
    private static Label2.GetText emailLabelText;
    private static Label2.GetText choosePasswordLabelText;
    private static Label2.GetText confirmPasswordLabelText;
    /// <summary>
    /// Kept only on this form and never saved. It is compared against the base Password to decide
    /// the confirm field's validity and CanRegister.
    /// </summary>
    protected string ConfirmPassword;
    public Label2 LblTitle;
    public Label2 LblSubTitle;
    public Label2 LblRequiredInfoHeader;
    public Label2 LblRequiredInfoDesc;
    public Label2 LblNewsletterHeader;
    public Label2 LblNewsletterDesc;
    public Toggle TglNewsletter;
    public Btn BtnRegister;
    public InptFld InptUsername;
    public InptFld InptEmailAddress;
    public InptFld InptChoosePassword;
    public InptFld InptConfirmPassword;

    protected Common_CreateAccountBase()
    {
        this.ConfirmPassword = string.Empty;
        return;
    }

    public override void Init(StateMachine sm)
    {
        Btn usernameButton;
        base.Init(sm);
        if (Common_CreateAccountBase<T>.titleLabelText == null)
        {
            Common_CreateAccountBase<T>.titleLabelText = new Label2.GetText(GetTitleLabelText);
        }

        this.LblTitle = new Label2(Common_CreateAccountBase<T>.titleLabelText);
        if (Common_CreateAccountBase<T>.subTitleLabelText == null)
        {
            Common_CreateAccountBase<T>.subTitleLabelText = new Label2.GetText(GetSubTitleLabelText);
        }

        this.LblSubTitle = new Label2(Common_CreateAccountBase<T>.subTitleLabelText);
        if (Common_CreateAccountBase<T>.requiredInfoHeaderLabelText == null)
        {
            Common_CreateAccountBase<T>.requiredInfoHeaderLabelText = new Label2.GetText(GetRequiredInfoHeaderLabelText);
        }

        this.LblRequiredInfoHeader = new Label2(Common_CreateAccountBase<T>.requiredInfoHeaderLabelText);
        if (Common_CreateAccountBase<T>.requiredInfoDescLabelText == null)
        {
            Common_CreateAccountBase<T>.requiredInfoDescLabelText = new Label2.GetText(GetRequiredInfoDescLabelText);
        }

        this.LblRequiredInfoDesc = new Label2(Common_CreateAccountBase<T>.requiredInfoDescLabelText);
        if (Common_CreateAccountBase<T>.newsletterHeaderLabelText == null)
        {
            Common_CreateAccountBase<T>.newsletterHeaderLabelText = new Label2.GetText(GetNewsletterHeaderLabelText);
        }

        this.LblNewsletterHeader = new Label2(Common_CreateAccountBase<T>.newsletterHeaderLabelText);
        if (Common_CreateAccountBase<T>.newsletterDescLabelText == null)
        {
            Common_CreateAccountBase<T>.newsletterDescLabelText = new Label2.GetText(GetNewsletterDescLabelText);
        }

        this.LblNewsletterDesc = new Label2(Common_CreateAccountBase<T>.newsletterDescLabelText);
        if (Common_CreateAccountBase<T>.newsletterToggleLabelText == null)
        {
            Common_CreateAccountBase<T>.newsletterToggleLabelText = new Label2.GetText(GetNewsletterToggleLabelText);
        }

        this.TglNewsletter = new Toggle(new Label2(Common_CreateAccountBase<T>.newsletterToggleLabelText), new Toggle.TglGetSelected(this.GetNewsletterSelected), new Toggle.TglSetSelected(this.SetNewsletterSelected));
        if (Common_CreateAccountBase<T>.registerButtonLabelText == null)
        {
            Common_CreateAccountBase<T>.registerButtonLabelText = new Label2.GetText(GetRegisterButtonLabelText);
        }

        this.BtnRegister = new Btn(new Label2(Common_CreateAccountBase<T>.registerButtonLabelText), new Btn.BtnPressEvent(this.OnRegister));
        if (Common_CreateAccountBase<T>.usernameLabelText == null)
        {
            Common_CreateAccountBase<T>.usernameLabelText = new Label2.GetText(GetUsernameLabelText);
        }

        // The username field's label is a button whose press only plays the field-selected sound;
        // the other three fields are built the same way inline.
        usernameButton = new Btn(new Label2(Common_CreateAccountBase<T>.usernameLabelText), new Btn.BtnPressEvent(this.OnUsernameFieldSelected));
        this.InptUsername = new InptFld(usernameButton, new InptFld.FieldValue(this.GetUsername), new InptFld.FieldChanged(this.SetUsername), new InptFld.FieldMaxLength(this.GetUsernameMaxLength), false);
        if (Common_CreateAccountBase<T>.emailLabelText == null)
        {
            Common_CreateAccountBase<T>.emailLabelText = new Label2.GetText(GetEmailLabelText);
        }

        this.InptEmailAddress = new InptFld(new Btn(new Label2(Common_CreateAccountBase<T>.emailLabelText), new Btn.BtnPressEvent(this.OnEmailFieldSelected)), new InptFld.FieldValue(this.GetEmail), new InptFld.FieldChanged(this.SetEmail), new InptFld.FieldMaxLength(this.GetEmailMaxLength), false);
        if (Common_CreateAccountBase<T>.choosePasswordLabelText == null)
        {
            Common_CreateAccountBase<T>.choosePasswordLabelText = new Label2.GetText(GetChoosePasswordLabelText);
        }

        // The last constructor argument is true for the two password fields and false for the
        // username and email fields.
        this.InptChoosePassword = new InptFld(new Btn(new Label2(Common_CreateAccountBase<T>.choosePasswordLabelText), new Btn.BtnPressEvent(this.OnPasswordFieldSelected)), new InptFld.FieldValue(this.GetPassword), new InptFld.FieldChanged(this.SetPassword), new InptFld.FieldMaxLength(this.GetPasswordMaxLength), true);
        if (Common_CreateAccountBase<T>.confirmPasswordLabelText == null)
        {
            Common_CreateAccountBase<T>.confirmPasswordLabelText = new Label2.GetText(GetConfirmPasswordLabelText);
        }

        this.InptConfirmPassword = new InptFld(new Btn(new Label2(Common_CreateAccountBase<T>.confirmPasswordLabelText), new Btn.BtnPressEvent(this.OnConfirmPasswordFieldSelected)), new InptFld.FieldValue(this.GetConfirmPassword), new InptFld.FieldChanged(this.SetConfirmPassword), new InptFld.FieldMaxLength(this.GetConfirmPasswordMaxLength), true);
        // Registered only after BtnRegister is assigned, since the registry receives the button
        // instance itself.
        MashButtonRegistry.RegisterMashButton(this.BtnRegister, 1f, 2f, 0.5f, 2f);
        return;
    }

    /// <summary>
    /// Returns the stored state back to the toggle after playing the on or off sound that matches
    /// it.
    /// </summary>
    private bool SetNewsletterSelected(bool selected)
    {
        base.IsNewsletterChecked = selected;
        if (base.IsNewsletterChecked)
        {
            SubSystem<AudioMgr>.Instance.SFX.ToggleOn.Play();
        }
        else
        {
            SubSystem<AudioMgr>.Instance.SFX.ToggleOff.Play();
        }

        return base.IsNewsletterChecked;
    }

    private bool GetNewsletterSelected()
    {
        return base.IsNewsletterChecked;
    }

    /// <summary>
    /// True only when username, email and password all pass their CredentialsBase checks and the
    /// confirm text equals the password. For example, password "abc123" with confirm "abc123"
    /// passes, but "abc123" with "ABC123" does not, because the comparison is case-sensitive.
    /// </summary>
    private bool CanRegister
    {
        get
        {
            return base.IsUsernameValid && base.IsEmailValid && base.IsPasswordValid && String.Compare(this.ConfirmPassword, base.Password) == 0;
        }
    }

    private uint GetUsernameMaxLength()
    {
        return base.UsernameMaxLength;
    }

    private uint GetEmailMaxLength()
    {
        return base.EmailMaxLength;
    }

    private uint GetPasswordMaxLength()
    {
        return base.PasswordMaxLength;
    }

    private uint GetConfirmPasswordMaxLength()
    {
        return base.PasswordMaxLength;
    }

    private string GetUsername()
    {
        return base.Username;
    }

    private string GetEmail()
    {
        return base.Email;
    }

    private string GetPassword()
    {
        return base.Password;
    }

    private string GetConfirmPassword()
    {
        return this.ConfirmPassword;
    }

    /// <summary>
    /// Each of the four setters follows the same order: store the value, update this field's valid
    /// flag, then recompute BtnRegister.Enabled, so the button reflects the latest edit.
    /// </summary>
    private void SetUsername(string username)
    {
        base.Username = username;
        this.InptUsername.ValidEntry = base.IsUsernameValid;
        this.BtnRegister.Enabled = this.CanRegister;
        return;
    }

    private void SetEmail(string email)
    {
        base.Email = email;
        this.InptEmailAddress.ValidEntry = base.IsEmailValid;
        this.BtnRegister.Enabled = this.CanRegister;
        return;
    }

    private void SetPassword(string password)
    {
        base.Password = password;
        this.InptChoosePassword.ValidEntry = base.IsPasswordValid;
        this.BtnRegister.Enabled = this.CanRegister;
        return;
    }

    private void SetConfirmPassword(string confirmPassword)
    {
        this.ConfirmPassword = confirmPassword;
        // The confirm field is valid only if the password itself is valid and the two strings
        // compare equal. A matching but too-short confirm, 5 characters against a minimum of 6,
        // still shows as invalid.
        this.InptConfirmPassword.ValidEntry = base.IsPasswordValid && String.Compare(this.ConfirmPassword, base.Password) == 0;
        this.BtnRegister.Enabled = this.CanRegister;
        return;
    }

    private void OnUsernameFieldSelected(Btn button)
    {
        SubSystem<AudioMgr>.Instance.SFX.FieldSelected.Play();
        return;
    }

    private void OnEmailFieldSelected(Btn button)
    {
        SubSystem<AudioMgr>.Instance.SFX.FieldSelected.Play();
        return;
    }

    private void OnPasswordFieldSelected(Btn button)
    {
        SubSystem<AudioMgr>.Instance.SFX.FieldSelected.Play();
        return;
    }

    private void OnConfirmPasswordFieldSelected(Btn button)
    {
        SubSystem<AudioMgr>.Instance.SFX.FieldSelected.Play();
        return;
    }

    /// <summary>
    /// These getters are static so they can back the shared static delegates. They read no instance
    /// state and look the text up again on every call.
    /// </summary>
    private static string GetTitleLabelText()
    {
        return Localize.GetText("CREATE_NEW_ACCOUNT_TITLE");
    }

    private static string GetSubTitleLabelText()
    {
        return Localize.GetText("CREATE_NEW_ACCOUNT_SUBTITLE");
    }

    private static string GetRequiredInfoHeaderLabelText()
    {
        return Localize.GetText("CREATE_NEW_ACCOUNT_TITLE");
    }

    private static string GetRequiredInfoDescLabelText()
    {
        return Localize.GetText("CREATE_NEW_ACCOUNT_MSG");
    }

    private static string GetNewsletterHeaderLabelText()
    {
        return Localize.GetText("SUBSCRIBE_NEWSLETTER_LBL");
    }

    private static string GetNewsletterDescLabelText()
    {
        return Localize.GetText("SUBSCRIBE_NEWSLETTER_MSG");
    }

    private static string GetNewsletterToggleLabelText()
    {
        return Localize.GetText("SUBSCRIBE_NEWSLETTER_LBL");
    }

    private static string GetRegisterButtonLabelText()
    {
        return Localize.GetText("REGISTER_BTN");
    }

    private static string GetUsernameLabelText()
    {
        return Localize.GetText("USERNAME_LBL");
    }

    private static string GetEmailLabelText()
    {
        return Localize.GetText("EMAIL_ADDRESS_LBL");
    }

    private static string GetChoosePasswordLabelText()
    {
        return Localize.GetText("CHOOSE_PASSWORD_LBL");
    }

    private static string GetConfirmPasswordLabelText()
    {
        return Localize.GetText("CONFIRM_PASSWORD_LBL");
    }
    /// <summary>
    /// Acts only when email and password are valid; otherwise the press does nothing.
    /// </summary>
    public virtual void OnRegister(Btn btn)
    {
        if (this.IsFormValid)
        {
            SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
            // Disabling the button before saving keeps a repeated press from saving and logging
            // twice.
            this.BtnRegister.Enabled = false;
            // Writes the email, password, username, pin and newsletter choice to the system data
            // store under the account_* keys.
            this.SaveCredientials();
            SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory(this.GetStateName()).SetEventAction("Register"));
            // The newsletter choice is sent as the event value: 1 when checked, 0 when not.
            SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("RegisterAccount").SetEventAction("RequestAccount").SetEventLabel("Newsletter").SetEventValue(base.IsNewsletterChecked ? 1 : 0));
        }

        return;
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        // When Game.ObjectGuard.ihy returns true for the credentials-failed state instance and the
        // prior state, all four fields are emptied and then reset. Emptying goes through the
        // setters, which also refreshes the validity flags and the register button.
        if (Game.ObjectGuard.ihy(State<AccountSettings_CheckNewAccountCredentialsFailed>.Instance, priorState))
        {
            this.SetEmail(string.Empty);
            this.InptEmailAddress.Reset();
            this.SetUsername(string.Empty);
            this.InptUsername.Reset();
            this.SetPassword(string.Empty);
            this.InptChoosePassword.Reset();
            this.SetConfirmPassword(string.Empty);
            this.InptConfirmPassword.Reset();
        }

        // The newsletter box is checked again on every entry, even if the user unchecked it on an
        // earlier visit, and the toggle's val is synced to match.
        base.IsNewsletterChecked = true;
        this.TglNewsletter.val = base.IsNewsletterChecked;
        // Recomputed here because the fields keep their previous values when they were not wiped
        // above.
        this.BtnRegister.Enabled = this.CanRegister;
        // Any signed-in non-guest account is logged out on entering the form.
        if (!SubSystem<UserAccountMgr>.Instance.IsGuest)
        {
            SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
        }

        return;
    }

    /// <summary>
    /// Checks email and password only. OnRegister uses this as its gate, separately from
    /// CanRegister, which drives the button's enabled state.
    /// </summary>
    public bool IsFormValid
    {
        get
        {
            return base.IsEmailValid && base.IsPasswordValid;
        }
    }
}
