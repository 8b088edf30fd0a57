/// <summary>
/// Specialized state for adding a friend to your account.
/// </summary>
public class AccountSettings_AddFriend : Common_Back<AccountSettings_AddFriend>
{
	//--------------------------------------------------------------------------
	//
	// Properties
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Public
	//------------------------------------------------------------------------

	public string		Username
	{
		// Plain accessor over m_Username, which starts as an empty string; the InptUsername setter
		// delegate writes through it and OnSubmitPress reads it to configure the adding state.
		get
		{
			return	m_Username;
		}
		set
		{
			m_Username	= value;
		}
	}

	/// <summary>
	/// Recomputed on every read by passing the current Username with MinUsernameLength (3) and
	/// MaxUsernameLength (16) to StringHelper.IsValidUsername, so it always reflects the latest
	/// typed value rather than a cached result.
	/// </summary>
	public bool			HasValidUsername
	{
		get
		{
			return	StringHelper.IsValidUsername( this.Username, this.MinUsernameLength, this.MaxUsernameLength );
		}
	}

	/// <summary>
	/// Also handed to InptUsername as its length-limit delegate in Init, so changing this value
	/// changes both the input field's limit and the validation bound.
	/// </summary>
	public uint			MaxUsernameLength
	{
		get
		{
			//#---<< We are only allowing to add a Friend using their Username, so the max length is the same as the Username >>---
			return	16;
		}
	}

	public uint			MinUsernameLength
	{
		get
		{
			return	3;
		}
	}

	//--------------------------------------------------------------------------
	//
	// Variables
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Public
	//------------------------------------------------------------------------

	public Label2		LblTitle;
	public Label2		LblDesc;
	public InptFld		InptUsername;
	public Btn			BtnAdd;

	//------------------------------------------------------------------------
	// Private
	//------------------------------------------------------------------------

	private string		m_Username	= string.Empty;

	//--------------------------------------------------------------------------
	//
	// Methods
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Public
	//------------------------------------------------------------------------

	public override void Init(StateMachine sm)
	{
		base.Init( sm );
		this.LblTitle		= new Label2( delegate() { return Localize.GetText( "ADD_FRIEND_TITLE" ); } );
		this.LblDesc		= new Label2( delegate() { return Localize.GetText( "ADD_FRIEND_MSG" ); } );
		// The field is wired with a selection button whose press only plays a sound (InputName), a
		// getter and setter bound to Username, and the length delegate; the setter revalidates on
		// every edit so the Add gate tracks the text as it changes.
		this.InptUsername	= new InptFld( new Btn( new Label2( delegate() { return Localize.GetText( "FRIEND_USERNAME_LBL" ); } ), InputName ),
										   delegate() { return this.Username; },
										   delegate( string val )
										   {
											   this.Username		= val;
											   this.InptUsername.ValidEntry	= this.HasValidUsername;	// RESTRICTION: Only allow valid usernames
										   },
										   delegate() { return this.MaxUsernameLength; }, 
										   true );
		// Seeds ValidEntry from the starting Username, because the setter delegate only runs after
		// an edit and OnSubmitPress checks this flag.
		this.InptUsername.ValidEntry	= this.HasValidUsername;
		this.BtnAdd			= new Btn( new Label2( delegate() { return Localize.GetText( "SUBMIT_BTN" ); } ), OnSubmitPress );
	}

	public override void EnterState(StateBase priorState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
		base.EnterState( priorState );
		// Re-enables both buttons on each entry; OnSubmitPress and OnBackPressed disable them
		// before leaving, so a return visit would otherwise find them dead.
		this.SetButtonsEnabled( true );
	}


	public override void ExitState(StateBase nextState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
		base.ExitState( nextState );
	}

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

	protected void SetButtonsEnabled(bool buttonToEnable)
	{
		this.BtnAdd.Enabled		= buttonToEnable;
		// BtnBack is supplied by the Common_Back base, which routes its press to OnBackPressed.
		this.BtnBack.Enabled	= buttonToEnable;
	}

	protected void InputName(Btn btn)
	{
		SubSystem<AudioMgr>.Instance.SFX.FieldSelected.Play();
	}

	protected void OnSubmitPress(Btn btn)
	{
		// An invalid entry does nothing at all: no sound, no transition, and the buttons stay
		// enabled.
		if ( this.InptUsername.ValidEntry )	// RESTRICTION: Only valid usernames are allowed!
		{
			// Disabled before the transition so a second press cannot start another request.
			this.SetButtonsEnabled( false );
			SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
			//#---<< Sets the state to search for and add a friend by their username >>---
			State<AccountSettings_AddingFriend>.Instance.Configure( this.Username );
			StateMachine.GotoState( State<AccountSettings_AddingFriend>.Instance );
		}
	}

	protected override void OnBackPressed()
	{
		// Buttons are disabled on the way out; EnterState turns them back on.
		this.SetButtonsEnabled( false );
		StateMachine.GotoState( State<AccountSettings_Inactive>.Instance );
	}
}
