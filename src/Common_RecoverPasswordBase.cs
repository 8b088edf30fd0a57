/*
 * Password recovery form on CredentialsBase, with a title, a message and one button that sends a
 * recovery request for the inherited Email. The button is enabled only while IsEmailValid holds,
 * which UpdateValidity recomputes. Sending attaches success and failure handlers to
 * UserAccountMgr's RecoverPasswordRequest and then executes it with the email. Whichever handler
 * runs detaches both of them, so a finished request leaves no handlers attached.
 */
using UnityEngine;

public abstract class Common_RecoverPasswordBase<T> : CredentialsBase<T> where T : Common_RecoverPasswordBase<T> {
  public Label2 LblTitle;
  public Label2 LblMessage;
  public Btn BtnRecoverPassword;

  #region State<T>

  public override void Init( StateMachine sm ) {
    base.Init( sm );

    LblTitle = new Label2( () => Localize.GetText("RECOVER_PASSWORD_TITLE") );
    LblMessage = new Label2( () => Localize.GetText("ACCOUNT_LOGIN_MSG") );

    BtnRecoverPassword = new Btn( new Label2( () => Localize.GetText("RECOVER_PASSWORD_BTN") ),
      ( Btn btn ) => {
        SendRecoverPasswordRequest();
      });
  }

  protected override void UpdateValidity() {
    base.UpdateValidity();

    BtnRecoverPassword.Enabled = IsEmailValid;
  }

  #endregion State<T>

  #region Utility

  protected void SendRecoverPasswordRequest() {
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded += OnRecoverPasswordSucceeded;
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed += OnPasswordRecoveryFailed;
    // The handlers are attached before Execute, so a result raised during the call still reaches
    // them.
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.Execute( Email );
  }

  protected virtual void OnRecoverPasswordSucceeded( bool bypass_cache ) {
    // Overrides of either handler must call this base method, or both handlers stay attached and
    // run again on the next request.
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded -= OnRecoverPasswordSucceeded;
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed -= OnPasswordRecoveryFailed;
  }

  protected virtual void OnPasswordRecoveryFailed( int error_code, string reason, bool bypass_cache ) {
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestSucceeded -= OnRecoverPasswordSucceeded;
    SubSystem<UserAccountMgr>.Instance.RecoverPasswordRequest.OnRequestFailed -= OnPasswordRecoveryFailed;
  }

  #endregion Utility
}
