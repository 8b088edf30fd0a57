/*
 * Password-recovery dialog shown while the recover-password state is active. Entering the state
 * shows the panel and binds each widget directly to the state's matching member, and leaving the
 * state hides it. Opening and closing play the popup sounds before the base show and hide. Each
 * active update dims the recover area when its button is disabled and marks the email field red
 * for invalid input.
 */
using UnityEngine;

#region StateVars

using TContext = AccountSettings_RecoverPassword;

#endregion

public class UIXRecoverDialog : UIXPanel
{
    public UIXLabel TitleLbl;
    public UIXLabel SubTitleLbl;
    public UIXLabel MesssageLbl;
    public UIXLabel EmailLbl;

    public UIXInputField InptEmailAddress;

    public UIXLabeledButton BtnRecover;
    public UIXButton BackBtn;

    public UISprite EmailAddressFieldSprite;
    public UIWidget Recover;

    protected override void DelayedInit()
    {
        base.DelayedInit();

        State<TContext>.Instance.OnEnterState += HandleOnEnter;
        State<TContext>.Instance.OnExitState += HandleOnExit;

    }

    private void HandleOnEnter(StateBase callingState, StateBase priorState)
    {
        this.Show(0f);

        this.BtnRecover.Bind(State<TContext>.Instance.BtnRecover);
        this.BackBtn.Bind(State<TContext>.Instance.BtnBack);
        this.TitleLbl.Bind(State<TContext>.Instance.LblTitle);
        this.SubTitleLbl.Bind(State<TContext>.Instance.LblSubTitle);
        this.MesssageLbl.Bind(State<TContext>.Instance.LblMessage);
        this.EmailLbl.Bind(State<TContext>.Instance.LblEmailAddress);
        this.InptEmailAddress.Bind(State<TContext>.Instance.InptEmailAddress);
   }

    private void HandleOnExit(StateBase callingState, StateBase nextState)
    {
        this.Hide(0f, false);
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

    protected override void ActiveUpdate () 
    {
        base.ActiveUpdate ();

        // Alpha is 1 when the recover button is enabled and 0.2 when it is not, so the whole
        // Recover widget fades with the button.
        this.Recover.alpha = BtnRecover.Button.IsEnabled ? 1f : .2f;

        // The sprite first copies the title label's color. Red overrides it only when text was
        // typed and the state reports the email as invalid, so an empty field is never red.
        EmailAddressFieldSprite.color = InptEmailAddress.LblTitle.color;

        if (InptEmailAddress.LblText.text.Length > 0)
        {
            if (!State<TContext>.Instance.IsEmailValid)
                EmailAddressFieldSprite.color = Color.red;
        }
    }
}
