using UnityEngine;

public class AccountSettings_CheckTermsOfService : Common_CheckTermsOfService<AccountSettings_CheckTermsOfService>
{
    public AccountSettings_CheckTermsOfService()
    {
    }

    protected override void OnDocumentRequired()
    {
        GotoState<AccountSettings_ShowTermsOfService>();
    }

    /// <summary>
    /// Terms come before the licence agreement. Going elsewhere here would skip the licence check.
    /// </summary>
    protected override void OnAlreadyAccepted()
    {
        GotoState<AccountSettings_CheckEndUserLicenceAgreement>();
    }

    protected override void OnCheckFailed(string errorCode)
    {
        // The error code is dropped. The failed state shows its own message.
        GotoState<AccountSettings_CheckTermsOfServiceFailed>();
    }
}


public class AccountSettings_CheckTermsOfServiceFailed : Common_CheckTermsOfServiceFailed<AccountSettings_CheckTermsOfServiceFailed>
{
    public AccountSettings_CheckTermsOfServiceFailed()
    {
    }

    /// <summary>
    /// Always logs out first. A delayed create returns to the new-account form, otherwise the flow
    /// goes to the guest screen.
    /// </summary>
    protected override void OnAcknowledged()
    {
        base.OnAcknowledged();

        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

        if (SubSystem<UserAccountMgr>.Instance.isCreateDelayed)
        {
            GotoState<AccountSettings_NewAccount>();
        }
        else
        {
            GotoState<AccountSettings_Guest>();
        }
    }

    protected override void OnRetryPressed(Btn btn)
    {
        GotoState<AccountSettings_CheckTermsOfService>();
    }
}
