/// <summary>
/// Login screen state. On init it registers HandleNewAccount with the mash-button registry. On each
/// entry it prefills Email from the system data store key "account_email", defaulting to empty. The
/// login, recover-password and new-account actions each run their base handling, then move to the
/// matching state. Back returns to PlaySong_RequireLogin without calling the base handler.
/// </summary>
public class PlaySong_Login : Common_LoginBase<PlaySong_Login>
{
    public override void Init(StateMachine sm)
    {
        base.Init(sm);
        MashButtonRegistry.RegisterMashButton(HandleNewAccount, 0f, 5, 0.5f, 2f);
    }

    public override void EnterState(StateBase priorState)
    {
        base.EnterState(priorState);
        Email = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true);
    }

    protected override void HandleLogin()
    {
        base.HandleLogin();
        StateMachine.GotoState(State<PlaySong_LoggingIn>.Instance);
    }

    protected override void HandleRecoverPassword()
    {
        base.HandleRecoverPassword();
        StateMachine.GotoState(State<PlaySong_RecoverPassword>.Instance);
    }

    protected override void OnBackPressed()
    {
        StateMachine.GotoState(State<PlaySong_RequireLogin>.Instance);
    }

    protected override void HandleNewAccount()
    {
        base.HandleNewAccount();
        StateMachine.GotoState(State<PlaySong_NewAccount>.Instance);
    }
}
