using System;
using UnityEngine;

public abstract class Common_ConfirmDialogBase<T> : State<T> where T : Common_ConfirmDialogBase<T>
{
    public Label2 LblTitle;
    public Label2 LblMessage;
    public Btn BtnOK;
    public Btn BtnCancel;
    protected abstract string GetTitleText();

    protected abstract string GetMessageText();

    protected abstract void OnOkConfirmed();

    protected abstract void OnCancelConfirmed();

    protected Common_ConfirmDialogBase()
    {
        return;
    }

    public override void Init(StateMachine sm)
    {
        Label2 v2;
        Label2 v1;
        Btn v3;
        Btn v0;
        base.Init(sm);
        v2 = new Label2(new Label2.GetText(this.GetTitleText));
        this.LblTitle = v2;
        v1 = new Label2(new Label2.GetText(this.GetMessageText));
        this.LblMessage = v1;
        v3 = new Btn(new Label2(new Label2.GetText(this.GetOkButtonText)), new Btn.BtnPressEvent(this.OnOkPressed));
        this.BtnOK = v3;
        v0 = new Btn(new Label2(new Label2.GetText(this.GetCancelButtonText)), new Btn.BtnPressEvent(this.OnCancelPressed));
        this.BtnCancel = v0;
        return;
    }

    protected void SetButtonsEnabled(bool enabled)
    {
        this.BtnOK.Enabled = enabled;
        this.BtnCancel.Enabled = enabled;
        return;
    }

    public override void EnterState(StateBase priorState)
    {
        this.SetButtonsEnabled(true);
        this.PlayPopupOpenSound();
        base.EnterState(priorState);
        return;
    }

    public override void ExitState(StateBase nextState)
    {
        this.PlayPopupCloseSound();
        base.ExitState(nextState);
        return;
    }

    protected virtual void PlayPopupOpenSound()
    {
        SoundCue v0;
        Nullable<float> v1;
        v0 = SubSystem<AudioMgr>.Instance.SFX.PopupOpen;
        v1 = new Nullable<float>();
        v0.Play(v1);
        return;
    }

    protected virtual void PlayPopupCloseSound()
    {
        SoundCue v0;
        Nullable<float> v1;
        v0 = SubSystem<AudioMgr>.Instance.SFX.PopupClose;
        v1 = new Nullable<float>();
        v0.Play(v1);
        return;
    }

    protected virtual void PlayOkButtonSound()
    {
        SoundCue v0;
        Nullable<float> v1;
        v0 = SubSystem<AudioMgr>.Instance.SFX.GenericButtonPress;
        v1 = new Nullable<float>();
        v0.Play(v1);
        return;
    }

    protected virtual void PlayCancelButtonSound()
    {
        SoundCue v0;
        Nullable<float> v1;
        v0 = SubSystem<AudioMgr>.Instance.SFX.GenericButtonPress;
        v1 = new Nullable<float>();
        v0.Play(v1);
        return;
    }

    protected virtual string GetOkButtonText()
    {
        return Localize.GetText("OK_BTN");
    }

    protected virtual string GetCancelButtonText()
    {
        return Localize.GetText("CANCEL_BTN");
    }

    private void OnOkPressed(Btn button)
    {
        this.SetButtonsEnabled(false);
        this.PlayOkButtonSound();
        this.OnOkConfirmed();
        return;
    }

    private void OnCancelPressed(Btn button)
    {
        this.SetButtonsEnabled(false);
        this.PlayCancelButtonSound();
        this.OnCancelConfirmed();
        return;
    }
}
