/*
 * Account-registration dialog bound to the new-account state. On entering, each widget is bound to
 * the state's member of the same name and the panel shows; on leaving, it hides. Popup sounds play
 * around the base show and hide. Every active update fades the register area when its button is
 * disabled and recolors the four input field sprites. Each sprite starts from its title label's
 * color and turns red when its field has text and the state rejects it.
 */
using UnityEngine;

#region StateVars

using TContext = AccountSettings_NewAccount;

#endregion

public class UIXRegisterDialog : UIXPanel
{
    public UIXButton BtnBack;

    public UIXLabel LblTitle;
    public UIXLabel LblSubTitle;

    public UIXLabel LblRequiredInfoHeader;
    public UIXLabel LblRequiredInfoDesc;

    public UIXInputField InptUsername;
    public UIXInputField InptEmailAddress;
    public UIXInputField InptChoosePassword;
    public UIXInputField InptConfirmPassword;

    public UIXLabel LblNewsletterHeader;
    public UIXLabel LblNewsletterDesc;

    public UIXToggle TglNewsletter;

    public UIXLabeledButton BtnRegister;
    public UIWidget Register;

    public UISprite UsernameFieldSprite;
    public UISprite EmailAddressFieldSprite;
    public UISprite ChoosePasswordFieldSprite;
    public UISprite ConfirmPasswordFieldSprite;

    protected override void DelayedInit()
    {
        base.DelayedInit();

        State<TContext>.Instance.OnEnterState += OnEnterState;
        State<TContext>.Instance.OnExitState += OnExitState;
    }

    private void OnEnterState(StateBase callingState, StateBase priorState)
    {
        // Every key string here matches its field name, so a widget and its state member share one
        // name.
        this.TryToBind(callingState, "LblTitle", this.LblTitle);
        this.TryToBind(callingState, "LblSubTitle", this.LblSubTitle);
        this.TryToBind(callingState, "LblRequiredInfoHeader", this.LblRequiredInfoHeader);
        this.TryToBind(callingState, "LblRequiredInfoDesc", this.LblRequiredInfoDesc);
        this.TryToBind(callingState, "InptUsername", this.InptUsername);
        this.TryToBind(callingState, "InptEmailAddress", this.InptEmailAddress);
        this.TryToBind(callingState, "InptChoosePassword", this.InptChoosePassword);
        this.TryToBind(callingState, "InptConfirmPassword", this.InptConfirmPassword);
        this.TryToBind(callingState, "LblNewsletterHeader", this.LblNewsletterHeader);
        this.TryToBind(callingState, "LblNewsletterDesc", this.LblNewsletterDesc);
        this.TryToBind(callingState, "TglNewsletter", this.TglNewsletter);
        this.TryToBind(callingState, "BtnRegister", this.BtnRegister);
        this.TryToBind(callingState, "BtnBack", this.BtnBack);
        
        Show(0f);
    }

    private void OnExitState(StateBase callingState, StateBase nextState)
    {
        Hide(0f, false);
    }

    protected override void ActiveUpdate()
    {
        base.ActiveUpdate();

        this.Register.alpha = BtnRegister.Button.IsEnabled ? 1f : .2f;
        
        // Colors are reset from the title labels each update before the red checks, so a field
        // that becomes valid loses its red on the next frame.
        UsernameFieldSprite.color = InptUsername.LblTitle.color;
        EmailAddressFieldSprite.color = InptEmailAddress.LblTitle.color;
        ChoosePasswordFieldSprite.color = InptChoosePassword.LblTitle.color;
        ConfirmPasswordFieldSprite.color = InptConfirmPassword.LblTitle.color;

        // The checks run only for non-empty text, so untouched fields keep the label color.
        if (InptUsername.LblText.text.Length > 0)
        {
            if (!State<TContext>.Instance.IsUsernameValid)
                UsernameFieldSprite.color = Color.red;
        }
        if (InptEmailAddress.LblText.text.Length > 0)
        {
            if (!State<TContext>.Instance.IsEmailValid)
                EmailAddressFieldSprite.color = Color.red;
        }
        if (InptChoosePassword.LblText.text.Length > 0)
        {
            if (!State<TContext>.Instance.IsPasswordValid)
                ChoosePasswordFieldSprite.color = Color.red;
        }
        if (InptConfirmPassword.LblText.text.Length > 0)
        {
            // The confirm field turns red if the password rule fails or if the two password values
            // held by the state differ. For example, comparing abc with abd gives a non-zero
            // result, so the field goes red.
            if (!State<TContext>.Instance.IsPasswordValid || string.Compare(State<TContext>.Instance.InptChoosePassword.Value, State<TContext>.Instance.InptConfirmPassword.Value) != 0)
                ConfirmPasswordFieldSprite.color = Color.red;
        }
    }

    protected override void DoShow()
    {
        SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.PopupOpen;
        cue.Play();

        base.DoShow();
    }

    protected override void DoHide(bool instant)
    {
        SoundCue cue = SubSystem<AudioMgr>.Instance.SFX.PopupClose;
        cue.Play();

        base.DoHide(instant);
    }

}
