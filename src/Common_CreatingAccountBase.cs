/*
 * Waiting screen that sends the registration request. On entry it subscribes to the success and
 * failure events of UserAccountMgr's RegisterRequest. It then reads the username, email, password
 * and newsletter flag saved under the account_* keys and executes the request. Each result handler
 * removes both subscriptions.
 */
using System.Text;
using UnityEngine;

public abstract class Common_CreatingAccountBase<T> : CredentialsBase<T> where T : Common_CreatingAccountBase<T>
{
    private static Label2.GetText titleLabelText;
    private static Label2.GetText messageLabelText;
    public Label2 LblTitle;
    public Label2 LblMessage;

    protected Common_CreatingAccountBase()
    {
        return;
    }

    public override void Init(StateMachine sm)
    {
        base.Init(sm);
        // The back button is disabled and hidden so the user cannot leave this screen while the
        // request is pending.
        base.BtnBack.Enabled = false;
        base.BtnBack.Hidden = true;
        if (Common_CreatingAccountBase<T>.titleLabelText == null)
        {
            Common_CreatingAccountBase<T>.titleLabelText = new Label2.GetText(GetTitleLabelText);
        }

        this.LblTitle = new Label2(Common_CreatingAccountBase<T>.titleLabelText);
        if (Common_CreatingAccountBase<T>.messageLabelText == null)
        {
            Common_CreatingAccountBase<T>.messageLabelText = new Label2.GetText(GetMessageLabelText);
        }

        this.LblMessage = new Label2(Common_CreatingAccountBase<T>.messageLabelText);
        return;
    }

    public override void EnterState(StateBase priorState)
    {
        string username;
        string email;
        string password;
        bool newsletter;
        base.EnterState(priorState);
        // The handlers are attached before Execute below so they are in place when the request
        // reports its outcome.
        SubSystem<UserAccountMgr>.Instance.RegisterRequest.OnRequestSucceeded += new WebRequest.RequestSucceededEvent(this.OnRegisterSucceeded);
        SubSystem<UserAccountMgr>.Instance.RegisterRequest.OnRequestFailed += new WebRequest.RequestFailedEvent(this.OnRegisterFailed);
        username = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_username", string.Empty, true);
        email = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true);
        password = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_password", string.Empty, true);
        // Any stored value other than 1, including the default 0, means no newsletter.
        newsletter = SubSystem<DataStoreMgr>.Instance.GetInt(DataStoreType.System, "account_newsletter", 0, true) == 1 ? true : false;
        SubSystem<UserAccountMgr>.Instance.RegisterRequest.Execute(email, username, password, newsletter);
        return;
    }

    /// <summary>
    /// Overrides should call this base method so both handlers are detached. Otherwise the next
    /// entry would add a second subscription, and each outcome would be handled twice.
    /// </summary>
    protected virtual void OnRegisterSucceeded(bool fromCache)
    {
        // Removal works with a freshly created delegate because C# delegate equality compares the
        // target and the method.
        SubSystem<UserAccountMgr>.Instance.RegisterRequest.OnRequestSucceeded -= new WebRequest.RequestSucceededEvent(this.OnRegisterSucceeded);
        SubSystem<UserAccountMgr>.Instance.RegisterRequest.OnRequestFailed -= new WebRequest.RequestFailedEvent(this.OnRegisterFailed);
        return;
    }

    protected virtual void OnRegisterFailed(int errorCode, string reasonKey, bool fromCache)
    {
        SubSystem<UserAccountMgr>.Instance.RegisterRequest.OnRequestSucceeded -= new WebRequest.RequestSucceededEvent(this.OnRegisterSucceeded);
        SubSystem<UserAccountMgr>.Instance.RegisterRequest.OnRequestFailed -= new WebRequest.RequestFailedEvent(this.OnRegisterFailed);
        return;
    }

    private static string GetTitleLabelText()
    {
        return Localize.GetText("REGISTERING_ACCOUNT_TITLE");
    }

    private static string GetMessageLabelText()
    {
        return Localize.GetText("REGISTERING_ACCOUNT_MSG");
    }
}
