public class PlaySong_LoginFailed : Common_ErrorBase<PlaySong_LoginFailed>
{
    protected override void OnRetryLogin()
    {
        base.OnRetryLogin();
        // Retrying returns to the sign-in prompt rather than resubmitting the same credentials.
        GotoState<PlaySong_RequireLogin>();
    }

    public void Configure(string reasonKey)
    {
        // The title stays fixed; only the reason key varies per failure.
        base.Configure("ACCOUNT_LOGIN_FAILED_TITLE", reasonKey);
    }
}
