/// <summary>
/// Error dialog with the login-failed title and a reason key set through Configure before entry; OK
/// returns to PlaySong_RequireLogin.
/// </summary>
public class PlaySong_LoginFailed : Common_ErrorBase<PlaySong_LoginFailed>
{
    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();
        StateMachine.GotoState(State<PlaySong_RequireLogin>.Instance);
    }

    public void Configure(string reasonKey)
    {
        base.Configure("ACCOUNT_LOGIN_FAILED_TITLE", reasonKey);
    }
}
