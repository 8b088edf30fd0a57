/// <summary>
/// Loads the stored profile and validates the session when the state is entered, then routes by the
/// result. The success and failure events are both bound to overloads of OnValidateSessionResult,
/// and C# picks the overload by each event's delegate signature. Success marks the device
/// association valid, starts the avatar download and goes to AutoUpdate_CheckAgreements. Failures
/// split four ways: continue to account sync, log out and show login, require device association,
/// or show a generic failure screen.
/// </summary>
public class AutoUpdate_ValidateSession : State<AutoUpdate_ValidateSession>
{
    /// <summary>
    /// True only on the first entry after this instance is created. EnterState passes it to Execute
    /// and then clears it, so every later entry passes false.
    /// </summary>
    private bool mBFirstAttempt = true;

    #region BaseState
    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        SubSystem<UserAccountMgr>.Instance.ValidateSessionRequest.OnRequestSucceeded += OnValidateSessionResult;
        SubSystem<UserAccountMgr>.Instance.ValidateSessionRequest.OnRequestFailed    += OnValidateSessionResult;
        SubSystem<UserAccountMgr>.Instance.LoadProfile();
        SubSystem<UserAccountMgr>.Instance.ValidateSessionRequest.Execute(mBFirstAttempt);
        mBFirstAttempt = false;
    }

    public override void ExitState(StateBase nextState)
    {
        SubSystem<UserAccountMgr>.Instance.ValidateSessionRequest.OnRequestSucceeded -= OnValidateSessionResult;
        SubSystem<UserAccountMgr>.Instance.ValidateSessionRequest.OnRequestFailed    -= OnValidateSessionResult;
        base.ExitState(nextState);
    }

    protected void OnValidateSessionResult(bool bFromCache)
    {
        // Clearing Invalid Device Association Flag
        SubSystem<UserAccountMgr>.Instance.ValidDeviceAssociation = true;

        //Start Avatar download
        SubSystem<UserAccountMgr>.Instance.AvatarImgRequest.Execute(false);

        // the User is Validated and Has Internet Connection. Proceed
        StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_CheckAgreements>.Instance);
    }

    protected void OnValidateSessionResult(int errCode, string errMsg, bool bFatal)
    {
        // These five reasons do not stop the update. The flow continues to AutoUpdate_SyncInfo and
        // skips the AutoUpdate_CheckAgreements step that a success reaches.
        if (errCode == (int)UserAccountMgr.ValidateSessionWebRequest.ValidateSessionFailedReason.NoConnection ||
            errCode == (int)UserAccountMgr.ValidateSessionWebRequest.ValidateSessionFailedReason.NoServer ||
            errCode == (int)UserAccountMgr.ValidateSessionWebRequest.ValidateSessionFailedReason.ServerClosed ||
            errCode == (int)UserAccountMgr.ValidateSessionWebRequest.ValidateSessionFailedReason.ClientUpdateRequired ||
            errCode == (int)UserAccountMgr.ValidateSessionWebRequest.ValidateSessionFailedReason.GuestAccount)
        {
            // Device Association: Device association failure does not constitute a session error as validating a session may
            // have occured without association. Clearing flag since operation was successful.
            SubSystem<UserAccountMgr>.Instance.ValidDeviceAssociation = true;
            // Unlike the success path, the avatar request is executed with true here.
            SubSystem<UserAccountMgr>.Instance.AvatarImgRequest.Execute(true);

            StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_SyncInfo>.Instance);
        }
        else if(errCode == (int)UserAccountMgr.ValidateSessionWebRequest.ValidateSessionFailedReason.SessionInvalid)
        {
            // An invalid session is logged out before the login screen is shown.
            SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
            StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_Login>.Instance);
        }
        else if(errCode == (int)UserAccountMgr.ValidateSessionWebRequest.ValidateSessionFailedReason.DeviceNotAssociated)
        {
            // DeviceNotAssociated is the only result that marks the device link invalid; every other path here
            // sets it valid.
            SubSystem<UserAccountMgr>.Instance.ValidDeviceAssociation = false;
            StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_DeviceAssociationRequired>.Instance);
        }
        else
        {
            // Any code not matched above shows AutoUpdate_ValidateSessionFailed, configured with
            // errMsg.
            State<AutoUpdate_ValidateSessionFailed>.Instance.Configure(errMsg);
            StateBase unusedState = StateMachine.GotoState(State<AutoUpdate_ValidateSessionFailed>.Instance);
        }
    }
    #endregion
}
