/*
 * Shows a single-button message panel for a fixed list of failure states and some success states.
 * DelayedInit attaches the same enter and exit handlers to each state. On entry the panel calls
 * Show(0) and binds its title, message and OK button to the entering state by name. On exit it
 * calls Hide(0, false). All states share the three widgets, so they reflect the last state
 * entered.
 */
using UnityEngine;

public class UIXErrorDialog : UIXPanel
{
	#region Design Elements

	public UIXLabel 			LblTitle;
	public UIXLabel 			LblMessage;
	public UIXLabeledButton 	BtnOK;

	#endregion

	protected override void DelayedInit()
	{
		base.DelayedInit();

		// Despite the class name, success states appear here too. The trailing comma after the
		// last entry is legal C#.
		StateBase[]	stateArray = 
		{
			State<AccountSettings_CheckNewAccountCredentialsFailed>.Instance,
			State<AccountSettings_CreateAccountFailed>.Instance,
			State<AccountSettings_CreateAccountVerifyAgeFailed>.Instance,
			State<AccountSettings_GuestAccountVerifyAgeFailed>.Instance,
			State<AccountSettings_LoginFailed>.Instance,
			State<AccountSettings_RecoverPasswordFailed>.Instance,
			State<AccountSettings_AddFriendFailed>.Instance, 
			State<AccountSettings_SubmitFlagFailed>.Instance,
			State<AccountSettings_UnableToProcessRequest>.Instance,
			State<AccountSettings_OfflineModePrompt>.Instance,
			State<AutoUpdate_Aborted>.Instance,
			State<AutoUpdate_CacheSongsFailed>.Instance,
			State<AutoUpdate_SyncProfileFailed>.Instance,
			State<AutoUpdate_ValidateSessionFailed>.Instance,
			State<AutoUpdate_RequestDeviceAssociationFailed>.Instance,
			State<AutoUpdate_SyncInfoFailed>.Instance,			
			State<PlaySong_BuySinglePlayFailed>.Instance,
			State<PlaySong_BuySongFailed>.Instance,
			State<PlaySong_CacheAborted>.Instance,
			State<PlaySong_CacheFailed>.Instance,
			State<PlaySong_ConnectionError>.Instance,
			State<PlaySong_CreateAccountFailed>.Instance,
			State<PlaySong_LoadFailed>.Instance,
			State<PlaySong_ValidateFailed>.Instance,
			State<Marketplace_GetOffersFailed>.Instance,
			State<Marketplace_WatchAdFailed>.Instance,
			State<Marketplace_CreateAccountFailed>.Instance,
			State<Marketplace_BuyOfferFailed>.Instance,
			State<Marketplace_VerifyAdWatchedFailed>.Instance,
			State<Marketplace_BuySubscriptionFailed>.Instance,
			State<Marketplace_LoginFailed>.Instance,
			State<Marketplace_VerifyReceiptFailed>.Instance,
			State<Marketplace_ValidatePendingFailed>.Instance,
			State<Marketplace_StoreTransactionCanceled>.Instance,
			State<AccountSettings_CreateAccountSucceeded>.Instance,
			State<AccountSettings_AddFriendSucceeded>.Instance,
			State<PlaySong_CreateAccountSucceeded>.Instance,
			State<PlaySong_BuySongSucceeded>.Instance,
			State<Marketplace_CreateAccountSucceeded>.Instance,
			State<Marketplace_VerifyAdWatchedSucceeded>.Instance,
			State<Marketplace_ValidatePendingSucceeded>.Instance,
			State<AccountSettings_RecoverPasswordSucceeded>.Instance,
			State<FacebookLink_LinkingFailed>.Instance,
		};	
		
		foreach(StateBase state in stateArray)
		{
			// Null entries are skipped instead of throwing.
			if(state != null)
			{
				// Named methods are used rather than lambdas, so they could later be removed with
				// -=. callingState tells the shared handler which state fired.
				state.OnEnterState += OnEnterState;		
				
				state.OnExitState += OnExitState;		
			}
		}
	}

	private void OnEnterState (StateBase callingState, StateBase priorState)
	{        
		Show(0);
		TryToBind(callingState, "LblTitle", LblTitle);
		TryToBind(callingState, "LblMessage", LblMessage);
		// Only an OK button is bound; this panel has no decline slot.
		TryToBind(callingState, "BtnOK", BtnOK);
	}

	private void OnExitState (StateBase callingState, StateBase nextState)
	{
		// nextState is ignored, so any exit hides the panel.
		Hide(0, false);
	}
}
