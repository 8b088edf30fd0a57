/// <summary>
/// Requests an account info sync when the state is entered and routes on the result. Success or a
/// fatal failure goes through the guest agreement check: a guest whose EULA and TOS are not current
/// goes to AutoUpdate_AccountSetup, everyone else to AutoUpdate_SyncAwards. Non-fatal errors 3, 4,
/// 9 and 11 turn on simulated offline mode in the connection manager and show
/// AutoUpdate_SyncInfoFailed. Other non-fatal errors re-run the request with a simulated response.
/// Configure sets the flag passed to the first Execute and must be called before each entry,
/// because ExitState clears it.
/// </summary>
public class AutoUpdate_SyncInfo : State<AutoUpdate_SyncInfo>
{
    bool mSimulatedResponce = false;

    #region BaseState
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        SubSystem<UserAccountMgr>.Instance.SyncInfoRequest.OnRequestSucceeded += SyncInfoRequest_OnRequestSucceeded;
        SubSystem<UserAccountMgr>.Instance.SyncInfoRequest.OnRequestFailed    += SyncInfoRequest_OnRequestFailed;
        SubSystem<UserAccountMgr>.Instance.SyncInfoRequest.Execute(mSimulatedResponce);
    }

    public void Configure(bool bSimulatedResponce)
    {
        mSimulatedResponce = bSimulatedResponce;
    }

    private void SyncInfoRequest_OnRequestSucceeded(bool bFromCache)
    {
        OnInternalSetToFalse();
    }

    private void SyncInfoRequest_OnRequestFailed(int errCode, string errMsg, bool bFatal)
    {
        if (bFatal)
        {
            OnInternalSetToFalse();
        }
        else
        {
            // Only these four codes take the offline path. Any other non-fatal code falls to the
            // simulated re-run below, which stays in this state.
            bool bIsOfflineRelatedError = (errCode == 3 || errCode == 4 || errCode == 9 || errCode == 11);
            if (bIsOfflineRelatedError)
            {
                SubSystem<ConnectionMgr>.Instance.SimulateOfflineMode = true;
                State<AutoUpdate_SyncInfoFailed>.Instance.Configure(errMsg);
                StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_SyncInfoFailed>.Instance);
            }
            else
            {
                bool bSimulatedResponse = true;
                SubSystem<UserAccountMgr>.Instance.SyncInfoRequest.Execute(bSimulatedResponse);
            }
        }
    }

    public override void ExitState(StateBase nextState)
    {
        SubSystem<UserAccountMgr>.Instance.SyncInfoRequest.OnRequestSucceeded -= SyncInfoRequest_OnRequestSucceeded;
        SubSystem<UserAccountMgr>.Instance.SyncInfoRequest.OnRequestFailed    -= SyncInfoRequest_OnRequestFailed;
        // Reset here so that a later entry without a fresh Configure call passes false to Execute.
        mSimulatedResponce                                                    =  false;
        base.ExitState(nextState);
    }

    void OnInternalSetToFalse()
    {
        // The handler is subscribed before the check. When the check returns true, the close
        // callback makes the routing decision once settings close. When it returns false, the
        // subscription is removed and the same guest and EULA/TOS decision is made at once.
        AccountSettings.Instance.OnAccountSettingsClosed += OnAccountSettingsClosed;
        if (AccountSettings.Instance.RequestCheckGuestAgreements())
        {
        }
        else
        {
            AccountSettings.Instance.OnAccountSettingsClosed -= OnAccountSettingsClosed;
            if (!SubSystem<UserAccountMgr>.Instance.IsGuestEulaAndTosCurrent)
            {
                if (SubSystem<UserAccountMgr>.Instance.IsGuest)
                {
                    StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_AccountSetup>.Instance);
                    return;
                }
            }
            StateBase unusedState2 = StateMachine.GotoState(State<AutoUpdate_SyncAwards>.Instance);
        }
    }

    void OnAccountSettingsClosed()
    {
        AccountSettings.Instance.OnAccountSettingsClosed -= OnAccountSettingsClosed;
        if (!SubSystem<UserAccountMgr>.Instance.IsGuestEulaAndTosCurrent)
        {
            if (SubSystem<UserAccountMgr>.Instance.IsGuest)
            {
                StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_AccountSetup>.Instance);
                return;
            }
        }
        StateBase unusedState2 = StateMachine.GotoState(State<AutoUpdate_SyncAwards>.Instance);
    }
    #endregion

    #region Member Variables

    #endregion
}
