/*
 * Uses the shared terms-of-service state for account setup, logging an analytics event on entry,
 * on success and on failure, then routing to the next setup state.
 */
using UnityEngine;

public class SetupAccount_AcceptTermsOfService : Common_AcceptTermsOfService<SetupAccount_AcceptTermsOfService>
{
    public SetupAccount_AcceptTermsOfService()
    {
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        AnalyticsMgr.Instance.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("SetupAccount_AcceptTermsOfService")
                .SetEventAction("Request"));
    }

    protected override void OnTermsRequestSucceeded()
    {
        AnalyticsMgr.Instance.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("SetupAccount_AcceptTermsOfService")
                .SetEventAction("RequestSucceeded"));
        // After the terms are accepted, the flow moves on to the end-user licence agreement check.
        StateMachine.GotoState<SetupAccount_CheckEndUserLicenceAgreement>();
    }
    
    protected override void OnTermsRequestFailed(string errorString)
    {
        AnalyticsMgr.Instance.LogEvent(
            new EventHitBuilder()
                .SetEventCategory("SetupAccount_AcceptTermsOfService")
                .SetEventAction("RequestFailed")
                .SetEventLabel(errorString)
                .SetEventValue(0));
        // The failure state is given the error string before the transition, so it already has the
        // string when its EnterState runs.
        State<SetupAccount_AcceptTermsOfServiceFailed>.Instance.Configure(errorString);
        StateMachine.GotoState<SetupAccount_AcceptTermsOfServiceFailed>();
    }
}
