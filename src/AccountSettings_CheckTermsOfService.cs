/*
 * Routes the terms of service check and handles its failure. A required document goes to the terms
 * screen, and an accepted one moves on to the licence agreement check. A failure opens the dialog
 * below, whose OK logs out and whose retry reruns the check.
 */
using UnityEngine;

public class AccountSettings_CheckTermsOfService : Common_CheckTermsOfService<AccountSettings_CheckTermsOfService>
{
    public AccountSettings_CheckTermsOfService()
    {
    }

    protected override void OnDocumentRequired()
    {
        StateMachine.GotoState(State<AccountSettings_ShowTermsOfService>.Instance);
    }

    protected override void OnAlreadyAccepted()
    {
        StateMachine.GotoState(State<AccountSettings_CheckEndUserLicenceAgreement>.Instance);
    }

    protected override void OnCheckFailed(string errorCode)
    {
        StateMachine.GotoState(State<AccountSettings_CheckTermsOfServiceFailed>.Instance);
    }
}


public class AccountSettings_CheckTermsOfServiceFailed : Common_CheckTermsOfServiceFailed<AccountSettings_CheckTermsOfServiceFailed>
{
    public AccountSettings_CheckTermsOfServiceFailed()
    {
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

        // After logout, a player who was creating an account goes back to the new account form,
        // and anyone else goes to the guest state.
        if (SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount)
        {
            StateMachine.GotoState(State<AccountSettings_NewAccount>.Instance);
        }
        else
        {
            StateMachine.GotoState(State<AccountSettings_Guest>.Instance);
        }
    }

    protected override void OnRetryPressed(Btn btn)
    {
        StateMachine.GotoState(State<AccountSettings_CheckTermsOfService>.Instance);
    }
}
