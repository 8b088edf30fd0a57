/// <summary>
/// Credentials state whose back press moves the state machine to Marketplace_RequireLogin.
/// </summary>
public class Marketplace_RecoverPassword : CredentialsBase<Marketplace_RecoverPassword>
{
    public Marketplace_RecoverPassword()
    {
    }

    protected override void OnBackPressed()
    {
        StateMachine.GotoState(State<Marketplace_RequireLogin>.Instance);
    }
}
