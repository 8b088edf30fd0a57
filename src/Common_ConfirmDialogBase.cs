/*
 * Base for a two-button confirmation state whose title and message come from the subclass, with
 * shared OK and Cancel buttons and sounds. Init builds the labels and buttons around callbacks to
 * the abstract and virtual text getters. EnterState re-enables both buttons and plays the open
 * sound. A press on either button disables both, plays its sound and then hands off to
 * OnOkConfirmed or OnCancelConfirmed. Subclasses override the Play*Sound and button-text methods
 * to change the defaults.
 */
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
        base.Init(sm);
        // Labels take the getter as a delegate rather than a string, so the text comes from the
        // subclass's override whenever Label2 asks for it.
        this.LblTitle = new Label2(new Label2.GetText(this.GetTitleText));
        this.LblMessage = new Label2(new Label2.GetText(this.GetMessageText));
        this.BtnOK = new Btn(new Label2(new Label2.GetText(this.GetOkButtonText)), new Btn.BtnPressEvent(this.OnOkPressed));
        this.BtnCancel = new Btn(new Label2(new Label2.GetText(this.GetCancelButtonText)), new Btn.BtnPressEvent(this.OnCancelPressed));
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
        // Buttons are re-enabled on every entry because a press during the previous visit left
        // them disabled.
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
        SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
        return;
    }

    protected virtual void PlayPopupCloseSound()
    {
        SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
        return;
    }

    protected virtual void PlayOkButtonSound()
    {
        SubSystem<AudioMgr>.Instance.SFX.GenericButtonPress.Play();
        return;
    }

    protected virtual void PlayCancelButtonSound()
    {
        SubSystem<AudioMgr>.Instance.SFX.GenericButtonPress.Play();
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
        // Both buttons are disabled before the callback runs, so a second tap on either button
        // cannot fire another confirm or cancel while this one is handled.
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
