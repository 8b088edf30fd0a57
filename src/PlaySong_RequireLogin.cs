/*
 * Prompts for login before play and records the prior state as the login target. Button labels and
 * actions depend on guest status; either action plays the confirm sound, sends a request to
 * AccountSettings and waits in PlaySong_WaitForAccountSettings.
 */
using UnityEngine;

public class PlaySong_RequireLogin : Common_Back<PlaySong_RequireLogin>
{
    public Label2 LblMessage;
    public Btn BtnExistingAccount;
    public Btn BtnNewAccount;

    StateBase loginSuccessTargetState;

    #region Public
    public StateBase LoginSuccessTargetState
    {
        get { return loginSuccessTargetState; }
        protected set { loginSuccessTargetState = value; }
    }

    public override void Init(StateMachine sm)
    {
        base.Init(sm);
    }

    public override void EnterState(StateBase priorState)
    {
        // Stored before base.EnterState runs so the target is available during entry.
        LoginSuccessTargetState = priorState;

        // For a non-guest, BtnNewAccount carries the login action and BtnExistingAccount the
        // new-account action, the reverse of the guest branch, so field names do not tell which
        // action a button does.
        if (!SubSystem<UserAccountMgr>.Instance.IsGuest)
        {
            // Labels and buttons are rebuilt on every entry, replacing earlier instances.
            LblMessage = new Label2(() => Localize.GetText("SERVER_SIGNOUT_REQUIRE_LOGIN_MSG"));
            BtnNewAccount = new Btn(new Label2(() => Localize.GetText("LOGIN_BTN")), OnLoginPressed);
            BtnExistingAccount = new Btn(new Label2(() => Localize.GetText("NEW_ACCOUNT_BTN")), BtnExistingAccountPressHandler);
        }
        else
        {
            LblMessage = new Label2(() => Localize.GetText("REQUIRE_LOGIN_MSG"));
            BtnNewAccount = new Btn(new Label2(() => Localize.GetText("NEW_ACCOUNT_BTN")), BtnExistingAccountPressHandler);
            BtnExistingAccount = new Btn(new Label2(() => Localize.GetText("EXISTING_ACCOUNT_BTN")), OnLoginPressed);
        }

        base.EnterState(priorState);
    }

    void BtnExistingAccountPressHandler(Btn sender)
    {
        SoundCue _cmd = SubSystem<AudioMgr>.Instance.SFX.Yes;
        _cmd.Play();
        AccountSettings.Instance.RequestCreateNewAccount();
        StateMachine.GotoState(PlaySong_WaitForAccountSettings.Instance);
    }

    protected void OnLoginPressed(Btn sender)
    {
        SoundCue _cmd = SubSystem<AudioMgr>.Instance.SFX.Yes;
        _cmd.Play();

        AccountSettings.Instance.RequestLoginExistingAccount();
        StateMachine.GotoState(PlaySong_WaitForAccountSettings.Instance);
    }

    protected override void OnBackPressed()
    {
        // Leaves for the inactive state first; a non-guest is then also logged out and the outer
        // GameState restarts at AutoUpdate.
        StateMachine.GotoState(PlaySong_Inactive.Instance);
        
        if (!SubSystem<UserAccountMgr>.Instance.IsGuest)
        {            
            SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
            
            SoundCue _cmd = SubSystem<AudioMgr>.Instance.SFX.Back;
            _cmd.Play();

            GameState.Instance.GotoState(AutoUpdate.Instance);            
        }
    }
    #endregion
}
