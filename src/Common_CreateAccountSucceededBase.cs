/*
 * Shows a registration-succeeded screen with a title, a message and an OK button, whose press is
 * handled by the subclass's OnOkClicked. The text getters are static delegates, created once for
 * each closed generic type on the first Init. Entering the state logs a RequestSucceeded analytics
 * event.
 */
using System;
using System.Text;
using UnityEngine;

public abstract class Common_CreateAccountSucceededBase<T> : State<T> where T : Common_CreateAccountSucceededBase<T>
{
    /// <summary>
    /// Static and filled lazily by Init, so all instances of the same T share one set.
    /// </summary>
    private static Label2.GetText titleLabelText;
    private static Label2.GetText messageLabelText;
    private static Label2.GetText okButtonLabelText;
    public Label2 LblTitle;
    public Label2 LblMessage;
    public Btn BtnOK;

    protected abstract void OnOkClicked(Btn button);

    protected Common_CreateAccountSucceededBase()
    {
        return;
    }

    public override void Init(StateMachine sm)
    {
        base.Init(sm);
        if (Common_CreateAccountSucceededBase<T>.titleLabelText == null)
        {
            Common_CreateAccountSucceededBase<T>.titleLabelText = new Label2.GetText(GetTitleLabelText);
        }

        this.LblTitle = new Label2(Common_CreateAccountSucceededBase<T>.titleLabelText);
        if (Common_CreateAccountSucceededBase<T>.messageLabelText == null)
        {
            Common_CreateAccountSucceededBase<T>.messageLabelText = new Label2.GetText(GetMessageLabelText);
        }

        this.LblMessage = new Label2(Common_CreateAccountSucceededBase<T>.messageLabelText);
        if (Common_CreateAccountSucceededBase<T>.okButtonLabelText == null)
        {
            Common_CreateAccountSucceededBase<T>.okButtonLabelText = new Label2.GetText(GetOkButtonLabelText);
        }

        this.BtnOK = new Btn(new Label2(Common_CreateAccountSucceededBase<T>.okButtonLabelText), new Btn.BtnPressEvent(this.OnOkClicked));
        return;
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("RegisterAccount").SetEventAction("RequestSucceeded"));
        return;
    }

    private static string GetTitleLabelText()
    {
        return Localize.GetText("ACCOUNT_REGISTER_SUCCEEDED_TITLE");
    }

    private static string GetMessageLabelText()
    {
        // The "{33}" token in the localized message is replaced with the string stored under
        // account_email, with string.Empty passed as the default. The lookup runs on each call, so
        // the text tracks the stored value.
        return Localize.GetText("ACCOUNT_REGISTER_SUCCEEDED_MSG").Replace("{33}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true));
    }

    private static string GetOkButtonLabelText()
    {
        return Localize.GetText("OK_BTN");
    }
}
