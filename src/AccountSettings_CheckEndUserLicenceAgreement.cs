/*
 * Routes the result of the licence agreement check. A required document goes to the agreement
 * screen and a failure goes to its error dialog. An accepted agreement resumes either account
 * creation or login.
 */
using UnityEngine;

public class AccountSettings_CheckEndUserLicenceAgreement : Common_CheckEndUserLicenceAgreement<AccountSettings_CheckEndUserLicenceAgreement>
{
    public AccountSettings_CheckEndUserLicenceAgreement()
    {
    }

    protected override void OnDocumentRequired()
    {
        StateMachine.GotoState(State<AccountSettings_ShowEndUserLicenceAgreement>.Instance);
    }

    protected override void OnAlreadyAccepted()
    {
        // The same check serves both flows, so this manager flag decides which one resumes.
        if (SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount)
        {
            StateMachine.GotoState(State<AccountSettings_CreatingAccount>.Instance);
        }
        else
        {
            StateMachine.GotoState(State<AccountSettings_LoginSucceeded>.Instance);
        }
    }

    protected override void OnCheckFailed(string errorCode)
    {
        StateMachine.GotoState(State<AccountSettings_CheckEndUserLicenceAgreementFailed>.Instance);
    }
}
