/// <summary>
/// Displays a prompt saying that they are currently logged in using the guest account.
/// </summary>
public class AccountSettings_Guest : Common_Back<AccountSettings_Guest>
{
	//--------------------------------------------------------------------------
	//
	// Variables
	//
	//--------------------------------------------------------------------------

	//------------------------------------------------------------------------
	// Public
	//------------------------------------------------------------------------

	public Label2					LblTitle;
	public Label2					LblMessage;
	public Btn						BtnYes;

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
		this.LblTitle				= new Label2( delegate() { return Localize.GetText( "SETUP_ACCOUNT_GUEST_TITLE" ); } );
		this.LblMessage				= new Label2( delegate() { return Localize.GetText( "SETUP_ACCOUNT_GUEST_MSG" ); } );
		this.BtnYes					= new Btn( new Label2( delegate() { return Localize.GetText( "YES_BTN" ); } ), delegate(Btn button) { this.OnOk(); } );
		// Registers the Yes button with MashButtonRegistry using fixed numeric settings that are
		// interpreted by that registry, not here.
		MashButtonRegistry.RegisterMashButton( this.BtnYes, 0f, 5f, 0.5f, 2f );
	}


	public override void EnterState(StateBase priorState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupOpen.Play();
		base.EnterState( priorState );
		// Both buttons are put into cooldown on each entry, not only the first, so every showing
		// of this prompt begins the same way.
		this.BtnYes.ForceCooldown();
		this.BtnBack.ForceCooldown();
	}


	public override void ExitState(StateBase nextState)
	{
		SubSystem<AudioMgr>.Instance.SFX.PopupClose.Play();
		base.ExitState( nextState );
	}

	/// <summary>
	/// Accepting logs out the current account and then records guest status as accepted. The logout
	/// request is only started; analytics and the move to the inactive state follow without waiting
	/// for it.
	/// </summary>
	public void OnOk()
	{
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
		SubSystem<UserAccountMgr>.Instance.LogoutRequest.Execute();
		SubSystem<UserAccountMgr>.Instance.AcceptedGuestStatus	= true;
		SubSystem<AnalyticsMgr>.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "AccountSettings_Guest" ).SetEventAction( "OK" ) );
		StateMachine.GotoState( State<AccountSettings_Inactive>.Instance );
	}

	//------------------------------------------------------------------------
	// Protected
	//------------------------------------------------------------------------

	protected override string GetBackButtonText()
	{
		// Relabels the inherited Back button as "No", making Back the decline answer to this
		// prompt.
		return	Localize.GetText( "NO_BTN" );
	}

	/// <summary>
	/// Declining neither logs out nor sets AcceptedGuestStatus; it only records a "Back" analytics
	/// event and returns to the inactive state, still with the Yes sound.
	/// </summary>
	protected override void OnBackPressed()
	{
		SubSystem<AudioMgr>.Instance.SFX.Yes.Play();
		SubSystem<AnalyticsMgr>.Instance.LogEvent( new EventHitBuilder().SetEventCategory( "AccountSettings_Guest" ).SetEventAction( "Back" ) );
		StateMachine.GotoState( State<AccountSettings_Inactive>.Instance );
	}
}
