/// <summary>
/// Login form state built on CredentialsBase, with login, password-recovery and new-account buttons
/// and email and password fields bound to the inherited Email and Password. Typing in a field
/// writes the value back, marks the field valid or invalid and recomputes whether Login is enabled.
/// UpdateValidity recomputes Login using the username and PIN options, and it hides recovery when
/// it is not allowed. Each button action disables the inputs, and login and recovery also play a
/// sound and save the credentials, leaving the next step to subclass overrides. Entering the state
/// clears the password and re-enables the inputs.
/// </summary>
public abstract class Common_LoginBase<T> : CredentialsBase<T> where T : Common_LoginBase<T> {
  public bool AllowPasswordRecovery = true;
  public bool LoginWithUsername;
  public bool LoginWithPIN;

  public Label2 LblTitle;
  public Label2 LblSubTitle;
  public Label2 LblMessage;
  public Label2 LblEmailAddress;
  public Label2 LblPassword;

  public Btn BtnLogin;
  public Btn BtnRecoverPassword;
  public Btn BtnNewAccount;

  public InptFld InptEmailAddress;
  public InptFld InptPassword;

  #region State<T>

  public override void Init( StateMachine sm ) {
    base.Init( sm );

    // Widgets
    LblTitle = new Label2( () => Localize.GetText("ACCOUNT_LOGIN_TITLE") );
    LblSubTitle = new Label2( () => Localize.GetText("ACCOUNT_LOGIN_SUBTITLE") );
    LblMessage = new Label2( () => Localize.GetText("ACCOUNT_LOGIN_MSG") );
    LblEmailAddress = new Label2( () => Localize.GetText("EMAIL_ADDRESS_LBL") );
    LblPassword = new Label2( () => Localize.GetText("PASSWORD_LBL") );

    BtnLogin = new Btn( new Label2( () => Localize.GetText("LOGIN_BTN") ),
      ( Btn btn ) => {
        HandleLogin();
      });

    BtnRecoverPassword = new Btn( new Label2( () => Localize.GetText("RECOVER_PASSWORD_BTN") ),
      ( Btn btn ) => {
        // UpdateValidity only hides this button when recovery is not allowed, so this check also
        // blocks the action if the button is pressed anyway.
        if ( AllowPasswordRecovery ) {
          HandleRecoverPassword();
        }
      });

    BtnNewAccount = new Btn( new Label2( () => Localize.GetText("NEW_ACCOUNT_BTN") ),
      ( Btn btn ) => {
        HandleNewAccount();
      });

    MashButtonRegistry.RegisterMashButton( BtnLogin, 1f, 5f, 0.5f, 2f );
    MashButtonRegistry.RegisterMashButton( BtnRecoverPassword, 1f, 20f, 0.5f, 2f );

    // The field reads, writes and limits its text through delegates, so the inherited Email stays
    // the one place the value lives.
    InptEmailAddress = new InptFld( new Btn( new Label2( () => Localize.GetText("EMAIL_ADDRESS_LBL") ),
      OnInptEmailAddressCharSelect ),
      new InptFld.FieldValue( OnInptEmailAddressValue ),
      new InptFld.FieldChanged( OnInptEmailAddressChanged ),
      new InptFld.FieldMaxLength( () => { return EmailMaxLength; } ),
      false
    );

    InptPassword = new InptFld( new Btn( new Label2( () => Localize.GetText("PASSWORD_LBL") ),
      OnInptPasswordCharSelect ),
      new InptFld.FieldValue( OnInptPasswordValue ),
      new InptFld.FieldChanged( OnInptPasswordChanged ),
      new InptFld.FieldMaxLength( () =>  { return PasswordMaxLength; } ),
      true
    );
  }

  /// <summary>
  /// BtnBack is inherited. BtnNewAccount and the input fields are left unchanged.
  /// </summary>
  protected void SetInputsEnabled( bool enable ) {
    BtnLogin.Enabled = enable;
    BtnRecoverPassword.Enabled = enable;
    BtnBack.Enabled = enable;
  }

  public override void EnterState( StateBase priorState ) {
    // Clearing Password through the change handler also marks the field invalid and disables
    // Login, unless PasswordMinLength is zero. SetInputsEnabled(true) below then turns Login on
    // again.
    OnInptPasswordChanged( string.Empty );
    InptPassword.Reset();

    SetInputsEnabled( true );
    base.EnterState( priorState );
  }

  protected override void UpdateValidity() {
    base.UpdateValidity();
    // With both LoginWithUsername and LoginWithPIN true, Login needs IsUsernameValid and
    // IsPinValid, and email and password validity are ignored.
    bool email_valid    = LoginWithUsername ? IsUsernameValid : IsEmailValid;
    bool password_valid = LoginWithPIN ? IsPinValid : IsPasswordValid;

    BtnLogin.Enabled           = email_valid && password_valid;
    BtnRecoverPassword.Hidden  = !AllowPasswordRecovery;
  }

  #endregion State<T>

  #region Virtual Methods

  protected virtual void HandleLogin() {
    SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
    // Login, Recover and Back stay disabled until EnterState re-enables them, which keeps a second
    // submission from starting.
    SetInputsEnabled( false );
    // Save login data.
    SaveCredientials();
  }

  protected virtual void HandleRecoverPassword() {
    SubSystem<AudioMgr>.Instance.SFX.MenuChange.Play();
    SetInputsEnabled( false );
    SaveCredientials();
  }

  protected virtual void HandleNewAccount() {
    SetInputsEnabled( false );
  }

  #endregion Virtual Methods

  #region Utility

  void OnInptEmailAddressChanged( string value ) {
    Email          = value;
    
    InptEmailAddress.ValidEntry = IsEmailValid;

    BtnLogin.Enabled           =  ValidEntryInfo;
  }

  void OnInptPasswordChanged( string value ) {
    Password = value;

    // If PasswordMinLength were 6, "abcde" would mark the field invalid and "abcdef" valid.
    InptPassword.ValidEntry  = Password.Length >= PasswordMinLength;
    BtnLogin.Enabled      =  ValidEntryInfo;
  }

  string OnInptEmailAddressValue() {
    return Email;
  }

  string OnInptPasswordValue() {
    return Password;
  }

  void OnInptEmailAddressCharSelect( Btn btn ) {
    SubSystem<AudioMgr>.Instance.SFX.FieldSelected.Play();
  }

  void OnInptPasswordCharSelect( Btn btn ) {
    SubSystem<AudioMgr>.Instance.SFX.FieldSelected.Play();
  }

  /// <summary>
  /// Unlike UpdateValidity, this ignores the username and PIN options: it always checks the email
  /// and the password length.
  /// </summary>
  bool ValidEntryInfo {
    get { return IsEmailValid && Password.Length >= PasswordMinLength; }
  }

  #endregion Utility
}
