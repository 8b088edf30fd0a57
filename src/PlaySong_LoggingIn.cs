/// <summary>
/// Runs the base login-result handling, then routes the state machine: success goes to
/// PlaySong_LoginSucceeded, while failure first configures PlaySong_LoginFailed with the error key
/// and then enters it, so the error screen shows that reason.
/// </summary>
public class PlaySong_LoggingIn : Common_LoggingInBase<PlaySong_LoggingIn>
{
    protected override void OnRequestSucceeded(bool dataMigrationOccured)
    {
        base.OnRequestSucceeded(dataMigrationOccured);
        StateMachine.GotoState(State<PlaySong_LoginSucceeded>.Instance);
    }

    protected override void OnLoginFailed(int httpResponse, string errorKey, bool areCredentialsInvalid)
    {
        base.OnLoginFailed(httpResponse, errorKey, areCredentialsInvalid);
        State<PlaySong_LoginFailed>.Instance.Configure(errorKey);
        StateMachine.GotoState(State<PlaySong_LoginFailed>.Instance);
    }
}
