/*
 * Password-recovery screen built on CredentialsBase: choosing recovery reads the stored account
 * email and sends it through UserAccountMgr's RecoverPasswordRequest, and that request's success
 * or failure callback moves to SetupAccount_RecoverPasswordSucceeded or
 * SetupAccount_RecoverPasswordFailed. Back returns to SetupAccount_Login.
 */
using UnityEngine;

public class SetupAccount_RecoverPassword : CredentialsBase<SetupAccount_RecoverPassword>
{
  //////////////////////////////////////////////////////////////////////////////
  public override void Init(StateMachine sm)
  {
    base.Init(sm);

    // ChooseRecoverPassword is registered as a mash event rather than through a Btn.
    MashButtonRegistry.RegisterMashButton(new Monkey.MashEvent(ChooseRecoverPassword), 0f, 5f, 0.5f, 2f);
  }

  //////////////////////////////////////////////////////////////////////////////
  public void ChooseRecoverPassword()
  {
    // Handlers are attached per request and removed in both callbacks, so each outcome is handled
    // once and, after a request finishes, the next call starts with no leftover handlers.
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded += this.OnRecoverPasswordSucceeded;
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed += this.OnRecoverPasswordFailed;

    // Get email.
    string email = SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty, true);

    // Execute recover password request.
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.Execute(email);
  }

  //////////////////////////////////////////////////////////////////////////////
  protected void OnRecoverPasswordSucceeded( bool popRequires )
  {
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded -= this.OnRecoverPasswordSucceeded;
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed -= this.OnRecoverPasswordFailed;

    StateMachine.GotoState(State<SetupAccount_RecoverPasswordSucceeded>.Instance);
  }

  //////////////////////////////////////////////////////////////////////////////
  protected void OnRecoverPasswordFailed( int errorNum, string errorMsg, bool popRequires )
  {
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded -= this.OnRecoverPasswordSucceeded;
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed -= this.OnRecoverPasswordFailed;

    // The error message is handed over before the transition so the failed screen already has it
    // when it is entered.
    State<SetupAccount_RecoverPasswordFailed>.Instance.Configure(errorMsg);
    StateMachine.GotoState(State<SetupAccount_RecoverPasswordFailed>.Instance);
  }

  //////////////////////////////////////////////////////////////////////////////
  protected override void OnBackPressed()
  {
    StateMachine.GotoState(State<SetupAccount_Login>.Instance);
  }
}
