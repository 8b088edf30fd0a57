/*
 * Waiting state shown while a login request runs. On entry it hooks the success and failure
 * handlers to UserAccountMgr's LoginRequest. It then reads the stored email, password, username
 * and PIN from the System data store and picks the identifier and secret by the LoginWithUsername
 * and LoginWithPIN flags. It sets them as credentials and executes the request. On exit it unhooks
 * both handlers, so later results no longer reach this state. Both handlers are empty here, and
 * subclasses override them to react.
 */
using UnityEngine;

public abstract class Common_LoggingInBase<T> : State<T> where T : Common_LoggingInBase<T> {
  public Label2 LblTitle;
  public Label2 LblMessage;

  public bool LoginWithUsername;
  public bool LoginWithPIN;

  public override void Init( StateMachine sm ) {
    base.Init( sm );

    LblTitle = new Label2( () => Localize.GetText("ACCOUNT_LOGGING_IN_TITLE") );
    LblMessage = new Label2( () => Localize.GetText("ACCOUNT_LOGGING_IN_MSG") );
  }

  public override void EnterState( StateBase priorState ) {
    base.EnterState( priorState );

    // The handlers are attached before Execute, so a result raised during Execute still reaches
    // them.
    SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestSucceeded += OnRequestSucceeded;
    SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestFailed += OnLoginFailed;

    string email_address = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "account_email", string.Empty, true );
    string password = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "account_password", string.Empty, true );
    string username = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "account_username", string.Empty, true );
    string pin = SubSystem<DataStoreMgr>.Instance.GetString( DataStoreType.System, "account_pin", string.Empty, true );

    // With LoginWithUsername true and LoginWithPIN false, the stored username and the stored
    // password are sent. A key that is not stored reads as an empty string.
    SubSystem<UserAccountMgr>.Instance.SetCredentials( LoginWithUsername ? username : email_address, LoginWithPIN ? pin : password );
    SubSystem<UserAccountMgr>.Instance.LoginRequest.Execute();
  }

  public override void ExitState( StateBase nextState ) {
    SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestSucceeded -= OnRequestSucceeded;
    SubSystem<UserAccountMgr>.Instance.LoginRequest.OnRequestFailed -= OnLoginFailed;

    base.ExitState( nextState );
  }

  protected virtual void OnRequestSucceeded( bool bypass_cache ) { }
  protected virtual void OnLoginFailed( int error_code, string reason, bool bypass_cache ) { }
}
