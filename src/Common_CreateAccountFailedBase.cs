/*
 * Error state for a failed registration. Configure fixes the title key and takes the reason key,
 * and the message has the saved account email substituted for "{1}". Entering the state logs a
 * RequestFailed analytics event labelled with messageKey.
 */
using System;
using System.Text;
using UnityEngine;

public abstract class Common_CreateAccountFailedBase<T> : Common_ErrorBase<T> where T : Common_CreateAccountFailedBase<T>
{
    protected Common_CreateAccountFailedBase()
    {
        return;
    }

    public void Configure(string reasonKey)
    {
        base.Configure("ACCOUNT_REGISTER_FAILED_TITLE", reasonKey);
        return;
    }

    protected override string GetMessageText()
    {
        return base.GetMessageText().Replace("{1}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true));
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        SubSystem<AnalyticsMgr>.Instance.LogEvent(new EventHitBuilder().SetEventCategory("RegisterAccount").SetEventAction("RequestFailed").SetEventLabel(this.messageKey).SetEventValue(0));
        return;
    }
}
