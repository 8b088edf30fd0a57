/*
 * Error dialog for a failed licence agreement check. OK logs the user out and returns to the
 * inactive state, while retry reruns the check.
 */
using UnityEngine;

public class AccountSettings_CheckEndUserLicenceAgreementFailed : Common_CheckEndUserLicenceAgreementFailed<AccountSettings_CheckEndUserLicenceAgreementFailed>
{
    public AccountSettings_CheckEndUserLicenceAgreementFailed()
    {
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }

    protected override void OnRetryPressed(Btn btn)
    {
        StateMachine.GotoState(State<AccountSettings_CheckEndUserLicenceAgreement>.Instance);
    }
}
