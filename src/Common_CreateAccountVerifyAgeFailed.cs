/*
 * Error state for a failed age check. Its title and message keys are set on every entry, before
 * base.EnterState, so the base shows them; OK handling is left to the base.
 */
using UnityEngine;

public abstract class Common_CreateAccountVerifyAgeFailed<T> : Common_ErrorBase<T> where T : Common_CreateAccountVerifyAgeFailed<T>
{
    protected Common_CreateAccountVerifyAgeFailed()
    {
        return;
    }

    public override void EnterState(StateBase priorState)
    {
        this.Configure("CREATE_ACCOUNT_AGE_FAILED_TITLE", "CREATE_ACCOUNT_AGE_FAILED_MSG");
        base.EnterState(priorState);
        return;
    }

    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();
        return;
    }
}
