/*
 * Age failure dialog for the guest flow; OK returns to the inactive state.
 */
using UnityEngine;

public class AccountSettings_GuestAccountVerifyAgeFailed : Common_CreateAccountVerifyAgeFailed<AccountSettings_GuestAccountVerifyAgeFailed>
{    
    public AccountSettings_GuestAccountVerifyAgeFailed()
    {
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
    }

    public override void Configure(string titleKey, string msgKey)
    {
        // The message key the caller passes is ignored, so this dialog always shows the guest
        // message under the given title.
        base.Configure(titleKey, "GUEST_AGE_FAILED_MSG");
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        StateMachine.GotoState(State<AccountSettings_Inactive>.Instance);
    }
}
