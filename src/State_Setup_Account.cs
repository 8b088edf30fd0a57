/*
 * Defines the concrete states of the account setup state machine. Each state subclasses a shared
 * Common_* or State base that runs the screen or request, and overrides only the callbacks that
 * choose the next state. Control passes between states only through StateMachine.GotoState with
 * the singleton State<T>.Instance. When a target state needs data such as an error message or
 * reason key, Configure is called on that same singleton just before GotoState. A login runs
 * Login, LoggingIn, CheckTermsOfService, CheckEndUserLicenceAgreement, then LoginSucceeded, while
 * UserAccountMgr.IsCreatingNewAccount diverts the agreement step to CreatingAccount instead.
 */
using UnityEngine;

/// ****************************************
/// States for the setup account state machine
/// ****************************************



/// ****************************************
/// AcceptEndUserLicenceAgreement
/// ****************************************
public class SetupAccount_AcceptEndUserLicenceAgreement : Common_AcceptEndUserLicenceAgreement<SetupAccount_AcceptEndUserLicenceAgreement>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_AcceptEndUserLicenceAgreement()
    {
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
	protected override void OnAccepted()
    {
        // Accepting the agreement ends on LoginSucceeded, the same target that
        // CheckEndUserLicenceAgreement reaches for an existing login that had already accepted it.
        StateMachine.GotoState(State<SetupAccount_LoginSucceeded>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="errorMessage"></param>
	protected override void OnAcceptFailed(string errorMessage)
    {
        State<SetupAccount_AcceptTermsOfServiceFailed>.Instance.Configure(errorMessage);
        StateMachine.GotoState(State<SetupAccount_AcceptTermsOfServiceFailed>.Instance);
    }
}



/// ****************************************
/// AcceptEndUserLicenceAgreementFailed
/// ****************************************
public class SetupAccount_AcceptEndUserLicenceAgreementFailed : Common_AcceptEndUserLicenceAgreementFailed<SetupAccount_AcceptEndUserLicenceAgreementFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_AcceptEndUserLicenceAgreementFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        // The base handling runs first, then the session is logged out, so the player returns to
        // Options without a logged-in account that has not accepted the agreement.
        base.ProcessOkPress();

        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
        StateMachine.GotoState(State<SetupAccount_Options>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="clicked"></param>
	protected override void OnRetryPressed(Btn clicked)
    {
        StateMachine.GotoState(State<SetupAccount_CheckEndUserLicenceAgreementFailed>.Instance);
    }
}


/// ****************************************
/// AcceptTermsOfServiceFailed
/// ****************************************
public class SetupAccount_AcceptTermsOfServiceFailed : Common_AcceptTermsOfServiceFailed<SetupAccount_AcceptTermsOfServiceFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_AcceptTermsOfServiceFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        // The order is base handling, logout, analytics event, then the transition to Guest, so
        // the guest state is entered with no account session active.
        base.ProcessOkPress();

        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

        // The category is this state's name and the action tells the two exits apart: PlayAsGuest
        // here and Retry in OnRetryPressed.
        SubSystem<AnalyticsMgr>.Instance.LogEvent((new EventHitBuilder())
            .SetEventCategory("SetupAccount_AcceptTermsOfServiceFailed")
            .SetEventAction("PlayAsGuest"));

        StateMachine.GotoState(State<SetupAccount_Guest>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="clicked"></param>
	protected override void OnRetryPressed(Btn clicked)
    {
        SubSystem<AnalyticsMgr>.Instance.LogEvent((new EventHitBuilder())
            .SetEventCategory("SetupAccount_AcceptTermsOfServiceFailed")
            .SetEventAction("Retry"));

        // Retry goes back to the terms check rather than straight to the acceptance screen, so the
        // server state is queried again before the document is shown.
        StateMachine.GotoState(State<SetupAccount_CheckTermsOfService>.Instance);
    }
}




/// ****************************************
/// CheckEndUserLicenceAgreement
/// ****************************************
public class SetupAccount_CheckEndUserLicenceAgreement : Common_CheckEndUserLicenceAgreement<SetupAccount_CheckEndUserLicenceAgreement>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CheckEndUserLicenceAgreement()
    {
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
	protected override void OnDocumentRequired()
    {
        StateMachine.GotoState(State<SetupAccount_ShowEndUserLicenceAgreement>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
	protected override void OnAlreadyAccepted()
    {
        // The shared IsCreatingNewAccount flag decides what an already accepted agreement leads
        // to: registration continues into CreatingAccount, while an ordinary login is finished.
        if (SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount)
        {
            StateMachine.GotoState(State<SetupAccount_CreatingAccount>.Instance);
        }
        else
        {
            StateMachine.GotoState(State<SetupAccount_LoginSucceeded>.Instance);
        }
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="errorMessage"></param>
	protected override void OnCheckFailed(string errorMessage)
    {
        // The failed state is entered without a call to Configure, so errorMessage is not passed
        // on to it.
        StateMachine.GotoState(State<SetupAccount_CheckEndUserLicenceAgreementFailed>.Instance);
    }
}



/// ****************************************
/// CheckEndUserLicenceAgreementFailed
/// ****************************************
public class SetupAccount_CheckEndUserLicenceAgreementFailed : Common_CheckEndUserLicenceAgreementFailed<SetupAccount_CheckEndUserLicenceAgreementFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CheckEndUserLicenceAgreementFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        // Logging out before going to Options means a retry from there starts a fresh login
        // instead of reusing the session that failed the check.
        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

        StateMachine.GotoState(State<SetupAccount_Options>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="clicked"></param>
	protected override void OnRetryPressed(Btn clicked)
    {
        // Retry re-runs the agreement check from the start.
        StateMachine.GotoState(State<SetupAccount_CheckEndUserLicenceAgreement>.Instance);
    }
}


/// ****************************************
/// Check New Account Credentials
/// ****************************************
public class SetupAccount_CheckNewAccountCredentials : Common_CheckNewAccountCredentials<SetupAccount_CheckNewAccountCredentials>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CheckNewAccountCredentials()
    {
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
	protected override void OnCredentialsValid()
    {
        // Credentials that pass the check lead on to the age verification step of account
        // creation.
        StateMachine.GotoState(State<SetupAccount_CreateAccountVerifyAge>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="reasonKey"></param>
	protected override void OnCheckFailed(string reasonKey)
    {
        // The reason key must be set on the singleton before the transition so the error screen
        // has its message text when it is entered.
        State<SetupAccount_CheckNewAccountCredentialsFailed>.Instance.Configure(reasonKey);
        StateMachine.GotoState(State<SetupAccount_CheckNewAccountCredentialsFailed>.Instance);
    }
}




/// ****************************************
/// Check New Account Credentials Failed
/// ****************************************
public class SetupAccount_CheckNewAccountCredentialsFailed : Common_ErrorBase<SetupAccount_CheckNewAccountCredentialsFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CheckNewAccountCredentialsFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        // No logout happens here, because no account request has been made yet; OK only returns to
        // the new account form so the entries can be corrected.
        base.ProcessOkPress();
        StateMachine.GotoState(State<SetupAccount_NewAccount>.Instance);
    }

    /// <summary>
    /// Configures this state
    /// </summary>
    /// <param name="reasonKey"></param>
    public void Configure(string reasonKey)
    {
        // The title key is always the registration failure title, and only the message varies with
        // reasonKey.
        base.Configure("ACCOUNT_REGISTER_FAILED_TITLE", reasonKey);
    }


    /// <summary>
    /// Fills one placeholder in the base message: {33} with the stored account email, or else {66}
    /// with the stored username, each read from the System data store with an empty string when the
    /// key is missing. Each branch returns at once, so only the first match is replaced. For
    /// example, "{33} is taken" with a stored email E gives "E is taken", while "{33} and {66}"
    /// gives "E and {66}".
    /// </summary>
    protected override string GetMessageText()
    {
        string message = base.GetMessageText();

        // The email placeholder is tested first, so it wins over {66} when both appear.
        if (message.Contains("{33}"))
        {
            return message.Replace("{33}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty));
        }

        if (message.Contains("{66}"))
        {
            // Reached only when {33} is absent from the message.
            return message.Replace("{66}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_username", string.Empty));
        }

        // A message with neither placeholder is returned unchanged.
        return message;
    }
}






/// ****************************************
/// CheckTermsOfService
/// ****************************************
public class SetupAccount_CheckTermsOfService : Common_CheckTermsOfService<SetupAccount_CheckTermsOfService>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CheckTermsOfService()
    {
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
	protected override void OnDocumentRequired()
    {
        // The server reports that the terms still need accepting, so the document screen is shown.
        StateMachine.GotoState(State<SetupAccount_ShowTermsOfService>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
	protected override void OnAlreadyAccepted()
    {
        // With the terms settled, the licence agreement is checked next, so both documents are
        // always checked in this order.
        StateMachine.GotoState(State<SetupAccount_CheckEndUserLicenceAgreement>.Instance);
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="errorMessage"></param>
	protected override void OnCheckFailed(string errorMessage)
    {
        // As in the agreement check, the failure state is entered without Configure, so
        // errorMessage is dropped here.
        StateMachine.GotoState(State<SetupAccount_CheckTermsOfServiceFailed>.Instance);
    }
}



/// ****************************************
/// CheckTermsOfServiceFailed
/// ****************************************
public class SetupAccount_CheckTermsOfServiceFailed : Common_CheckTermsOfServiceFailed<SetupAccount_CheckTermsOfServiceFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CheckTermsOfServiceFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        // Logout comes before the branch, so both targets are entered with no active session.
        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();

        // The flag tells a sign-up apart from a login: a sign-up goes back to the new account
        // form, and a login falls back to guest play.
        if (SubSystem<UserAccountMgr>.Instance.IsCreatingNewAccount)
        {
            StateMachine.GotoState(State<SetupAccount_NewAccount>.Instance);
        }
        else
        {
            StateMachine.GotoState(State<SetupAccount_Guest>.Instance);
        }
    }

    /// <summary>
    /// Event, handled by state machine
    /// </summary>
    /// <param name="clicked"></param>
	protected override void OnRetryPressed(Btn clicked)
    {
        // Retry repeats the terms check with the same account state.
        StateMachine.GotoState(State<SetupAccount_CheckTermsOfService>.Instance);
    }
}




/// ****************************************
/// CreateAccountFailed
/// ****************************************
public class SetupAccount_CreateAccountFailed : Common_ErrorBase<SetupAccount_CreateAccountFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CreateAccountFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        // Registration has already been attempted, so the session is logged out before the new
        // account form is shown again.
        base.ProcessOkPress();
        SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
        StateMachine.GotoState(State<SetupAccount_NewAccount>.Instance);
    }

    /// <summary>
    /// Configures this state
    /// </summary>
    /// <param name="reasonKey"></param>
    public void Configure(string reasonKey)
    {
        base.Configure("ACCOUNT_REGISTER_FAILED_TITLE", reasonKey);
    }


    /// <summary>
    /// Same placeholder substitution as CheckNewAccountCredentialsFailed: only the first
    /// placeholder found, {33} email or else {66} username, is replaced, and values default to an
    /// empty string when the key is missing.
    /// </summary>
    protected override string GetMessageText()
    {
        string message = base.GetMessageText();

        if (message.Contains("{33}"))
        {
            return message.Replace("{33}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_email", string.Empty));
        }

        if (message.Contains("{66}"))
        {
            return message.Replace("{66}", SubSystem<DataStoreMgr>.Instance.GetString(DataStoreType.System, "account_username", string.Empty));
        }

        return message;
    }
}





/// ****************************************
/// CreateAccountSucceeded
/// ****************************************
public class SetupAccount_CreateAccountSucceeded : Common_CreateAccountSucceededBase<SetupAccount_CreateAccountSucceeded>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CreateAccountSucceeded()
    {
    }

    /// <summary>
    /// Button clicked
    /// </summary>
    /// <param name="clicked"></param>
    protected override void OnOkClicked(Btn clicked)
    {
        // The new account is not treated as logged in yet; confirming goes through LoggingIn,
        // which then runs the terms and agreement checks.
        StateMachine.GotoState(State<SetupAccount_LoggingIn>.Instance);
    }


}



/// ****************************************
/// CreateAccountVerifyAgeFailed
/// ****************************************
public class SetupAccount_CreateAccountVerifyAgeFailed : Common_CreateAccountVerifyAgeFailed<SetupAccount_CreateAccountVerifyAgeFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CreateAccountVerifyAgeFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        // Failing age verification returns to the new account form, and no logout is needed here.
        base.ProcessOkPress();
        StateMachine.GotoState(State<SetupAccount_NewAccount>.Instance);
    }
}



/// ****************************************
/// CreatingAccount
/// ****************************************
public class SetupAccount_CreatingAccount : Common_CreatingAccountBase<SetupAccount_CreatingAccount>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_CreatingAccount()
    {
    }

    protected override void OnRegisterSucceeded(bool isPasswordRecovery)
    {
        // The base handling runs before the transition, so any work it does on success is finished
        // before CreateAccountSucceeded is entered.
        base.OnRegisterSucceeded(isPasswordRecovery);
        StateMachine.GotoState(State<SetupAccount_CreateAccountSucceeded>.Instance);
    }

    protected override void OnRegisterFailed(int errorCode, string errorMessage, bool isPasswordRecovery)
    {
        base.OnRegisterFailed(errorCode, errorMessage, isPasswordRecovery);
        // errorMessage is used as the reason key for the failure screen, and errorCode and
        // isPasswordRecovery only reach the base handler.
        State<SetupAccount_CreateAccountFailed>.Instance.Configure(errorMessage);
        StateMachine.GotoState(State<SetupAccount_CreateAccountFailed>.Instance);
    }
}



/// ****************************************
/// Finished
/// ****************************************
public class SetupAccount_Finished : State<SetupAccount_Finished>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_Finished()
    {
    }
}


/// ****************************************
/// Inactive
/// ****************************************
public class SetupAccount_Inactive : State<SetupAccount_Inactive>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_Inactive()
    {
    }
}


/// ****************************************
/// LoggingIn
/// ****************************************
public class SetupAccount_LoggingIn : Common_LoggingInBase<SetupAccount_LoggingIn>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_LoggingIn()
    {
    }

    protected override void OnRequestSucceeded(bool isPasswordRecovery)
    {
        // A successful login does not finish setup; it starts the document checks with the terms
        // of service.
        base.OnRequestSucceeded(isPasswordRecovery);
        StateMachine.GotoState(State<SetupAccount_CheckTermsOfService>.Instance);
    }

    protected override void OnLoginFailed(int errorCode, string errorMessage, bool isPasswordRecovery)
    {
        base.OnLoginFailed(errorCode, errorMessage, isPasswordRecovery);
        // Configure must come before GotoState so LoginFailed has its message when it becomes
        // active.
        State<SetupAccount_LoginFailed>.Instance.Configure(errorMessage);
        StateMachine.GotoState(State<SetupAccount_LoginFailed>.Instance);
    }
}





/// ****************************************
/// Login
/// ****************************************
public class SetupAccount_Login : Common_LoginBase<SetupAccount_Login>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_Login()
    {
    }

    protected override void HandleLogin()
    {
        // Each handler lets the base act on the input first, then moves to the matching state.
        base.HandleLogin();
        // LoggingIn sends the request and then branches to the terms check or LoginFailed.
        StateMachine.GotoState(State<SetupAccount_LoggingIn>.Instance);
    }

    protected override void HandleNewAccount()
    {
        base.HandleNewAccount();
        // Leads to the registration branch, where NewAccount and CreateAccountFailed both return.
        StateMachine.GotoState(State<SetupAccount_NewAccount>.Instance);
    }

    protected override void HandleRecoverPassword()
    {
        base.HandleRecoverPassword();
        // Opens the password recovery state from the login screen.
        StateMachine.GotoState(State<SetupAccount_RecoverPassword>.Instance);
    }

    /// <summary>
    /// Back returns to Options without calling the base, and unlike the failure states it does not
    /// log out.
    /// </summary>
    protected override void OnBackPressed()
    {
        StateMachine.GotoState(State<SetupAccount_Options>.Instance);
    }
}





/// ****************************************
/// LoginFailed
/// ****************************************
public class SetupAccount_LoginFailed : Common_ErrorBase<SetupAccount_LoginFailed>
{
    /// <summary>
    /// Constructor
    /// </summary>
    public SetupAccount_LoginFailed()
    {
    }

    /// <summary>
    /// Back buttn pressed method
    /// </summary>
    protected override void ProcessOkPress()
    {
        base.ProcessOkPress();

        // The announcer cue plays on dismissal rather than on entry, and then the player is sent
        // back to the login form to try again.
        SubSystem<AudioMgr>.Instance.Announcer.LoginFailed.Play();
        StateMachine.GotoState(State<SetupAccount_Login>.Instance);
    }

    /// <summary>
    /// Configures this state
    /// </summary>
    /// <param name="reasonKey"></param>
    public void Configure(string reasonKey)
    {
        // Uses the login failure title, with the message taken from the errorMessage that
        // LoggingIn passes as reasonKey.
        base.Configure("ACCOUNT_LOGIN_FAILED_TITLE", reasonKey);
    }
}
