/// <summary>
/// Credentials screen whose back action returns to PlaySong_RequireLogin without base handling.
/// </summary>
public class PlaySong_RecoverPassword : CredentialsBase<PlaySong_RecoverPassword>
{
    protected override void OnBackPressed()
    {
        StateMachine.GotoState(State<PlaySong_RequireLogin>.Instance);
    }
}
