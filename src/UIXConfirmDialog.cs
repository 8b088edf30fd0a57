/*
 * Registers this panel with a set of state-machine states so that entering any of them shows a
 * two-button confirm dialog and exiting hides it again. DelayedInit subscribes the handlers once.
 * Each enter handler calls Show(0), then binds the shared title label, message label and
 * accept/decline buttons to that state's properties. Four single states are bound through typed
 * properties. The remaining states are grouped by button layout and bound through TryToBind with
 * name strings. Because every state writes to the same four widgets, they show whatever the most
 * recently entered state bound.
 */
using UnityEngine;

public class UIXConfirmDialog : UIXPanel
{
	protected override void DelayedInit()
	{
		// Base initialisation runs first, before any state handler is attached.
		base.DelayedInit();

		// The lambdas drop the state arguments because each called method reads its own typed
		// singleton directly.
		State<AccountSettings_Guest>.Instance.OnEnterState += delegate(StateBase state, StateBase priorState)
		{ 
			OnEnterGuest ();
		};
		State <AccountSettings_Guest>.Instance.OnExitState += delegate(StateBase state, StateBase nextState)
		{  
			Hide(0, false); 
		};
		State<AutoUpdate_DeviceAssociationRequired>.Instance.OnEnterState += delegate(StateBase state, StateBase priorState)
		{	
			
			OnEnterAutoUpdate_DeviceAssociationRequired();
		};
		State<AutoUpdate_DeviceAssociationRequired>.Instance.OnExitState += delegate(StateBase state, StateBase nextState)
		{  
			Hide(0, false); 
		};
		State<AccountSettings_Logout>.Instance.OnEnterState += delegate(StateBase state, StateBase priorState)
		{	
			
			OnEnterAutoUpdate_LogoutWarning();
		};
		State<AccountSettings_Logout>.Instance.OnExitState += delegate(StateBase state, StateBase nextState)
		{  
			Hide(0, false); 
		};
		State<FacebookLink_Prompt>.Instance.OnEnterState += delegate(StateBase state, StateBase priorState)
		{	
			
			OnEnterFacebookLink_Prompt();
		};
		State<FacebookLink_Prompt>.Instance.OnExitState += delegate(StateBase state, StateBase nextState)
		{  
			Hide(0, false); 
		};
		// Both age-verification states share one enter handler that maps BtnOldEnough to accept
		// and BtnUnderAge to decline.
		StateBase[] confirmStates = 
		{
			State<AccountSettings_CreateAccountVerifyAge>.Instance,
			State<AccountSettings_GuestAccountVerifyAge>.Instance
		};
		foreach(StateBase confirmState in confirmStates)
		{
			// Subscribing a method group lets one handler serve several states, since the entering
			// state arrives as callingState.
			confirmState.OnEnterState += OnEnterSetupAccountVerifyAge;
			confirmState.OnExitState += delegate(StateBase state, StateBase nextState)
			{  
				Hide(0, false); 
			};
		}

		// These states all use the BtnOK/BtnCancel layout through OnEnterSetupCommonConfirm.
		StateBase[] commonConfirmStates =
		{
			State<AccountSettings_AcceptFriend>.Instance,
			State<AccountSettings_RemoveFriend>.Instance,
			State<AccountSettings_BlockFriend>.Instance,
			State<AccountSettings_UnblockFriend>.Instance,
			State<AccountSettings_DeviceUnassociatedPrompt>.Instance,
			State<AccountSettings_ChangeAvatar>.Instance,
			State<PlaySong_RequireSubscription>.Instance,
			State<PlaySong_RequirePremium>.Instance,
			State<Marketplace_BuyOfferSucceeded>.Instance,
			State<Marketplace_BuySubscriptionSucceeded>.Instance
		};
		foreach(StateBase confirmState in commonConfirmStates)
		{
			confirmState.OnEnterState += OnEnterSetupCommonConfirm;
			confirmState.OnExitState += delegate(StateBase state, StateBase nextState)
			{  
				Hide(0, false); 
			};
		}

		// In this group BtnRetry takes the accept slot and BtnOK takes the decline slot, unlike
		// the common group where BtnOK is accept.
		StateBase[] failedStates =
		{
			State<AccountSettings_CheckEndUserLicenceAgreementFailed>.Instance,
			State<AccountSettings_CheckTermsOfServiceFailed >.Instance,
			State<AccountSettings_AcceptEndUserLicenceAgreementFailed>.Instance,
			State<AccountSettings_AcceptTermsOfServiceFailed>.Instance 
		};
		foreach(StateBase confirmState in failedStates)
		{
			confirmState.OnEnterState += OnEnterSetupAgreementFailed;
			confirmState.OnExitState += delegate(StateBase state, StateBase nextState)
			{  
				Hide(0, false); 
			};
		}

		// Decline-confirmation prompts map BtnYes to accept and BtnNo to decline.
		StateBase[] promptStates =
		{
			State<AccountSettings_PromptDeclineTermsOfService> .Instance,
			State<AccountSettings_PromptDeclineEndUserLicenceAgreement>.Instance,
			State<AccountSettings_PromptDeclineGuestTermsOfService>.Instance,
			State<AccountSettings_PromptDeclineGuestEndUserLicenceAgreement>.Instance 
		};
		foreach(StateBase confirmState in promptStates)
		{
			confirmState.OnEnterState += OnEnterSetupPromptDecline;
			confirmState.OnExitState += delegate(StateBase state, StateBase nextState)
			{  
				Hide(0, false); 
			}; 
		}
	}

	private void OnEnterSetupAgreementFailed (StateBase callingState, StateBase priorState)
	{        
		// The strings given to TryToBind match the property names the typed handlers below read
		// directly (LblTitle, LblMessage, Btn...), so renaming a state property means updating the
		// string here too.
		Show(0);
		TryToBind(callingState, "LblTitle", TitleLabel);
		TryToBind(callingState, "LblMessage", MessageLabel);
		TryToBind(callingState, "BtnRetry", AcceptButton); 
		TryToBind(callingState, "BtnOK", DeclineButton);
	}

	private void OnEnterSetupPromptDecline (StateBase callingState, StateBase priorState)
	{        
		Show(0);
		TryToBind(callingState, "LblTitle", TitleLabel);
		TryToBind(callingState, "LblMessage", MessageLabel);
		TryToBind(callingState, "BtnYes", AcceptButton); 
		TryToBind(callingState, "BtnNo", DeclineButton);
	}

	private void OnEnterSetupAccountVerifyAge (StateBase callingState, StateBase priorState)
	{        
		Show(0);
		TryToBind(callingState, "LblTitle", TitleLabel);
		TryToBind(callingState, "LblMessage", MessageLabel);
		TryToBind(callingState, "BtnOldEnough", AcceptButton); 
		TryToBind(callingState, "BtnUnderAge", DeclineButton);
	}

	private void OnEnterSetupCommonConfirm (StateBase callingState, StateBase priorState)
	{        
		Show(0);
		TryToBind(callingState, "LblTitle", TitleLabel);
		TryToBind(callingState, "LblMessage", MessageLabel);
		TryToBind(callingState, "BtnOK", AcceptButton); 
		TryToBind(callingState, "BtnCancel", DeclineButton);
	}

	// Button Confirm Dialog; called from State Machine 	
	protected void OnEnterGuest()
	{   
		// Unlike the name-based handlers, these bindings use typed properties, so a renamed
		// property fails at compile time.
		Show(0);
		// Bind the state properties to the UI
		TitleLabel.Bind(State<AccountSettings_Guest>.Instance.LblTitle);
		MessageLabel.Bind(State<AccountSettings_Guest>.Instance.LblMessage);
		AcceptButton.Bind(State<AccountSettings_Guest>.Instance.BtnYes);
		DeclineButton.Bind(State<AccountSettings_Guest>.Instance.BtnBack);
	}
	
	// Button Confirm Dialog; called from State Machine 	
	protected void OnEnterAutoUpdate_DeviceAssociationRequired()
	{   
		Show(0);
		// Bind the state properties to the UI
		TitleLabel.Bind(State<AutoUpdate_DeviceAssociationRequired>.Instance.LblTitle);
		MessageLabel.Bind(State<AutoUpdate_DeviceAssociationRequired>.Instance.LblMessage);
		AcceptButton.Bind(State<AutoUpdate_DeviceAssociationRequired>.Instance.BtnYes);
		DeclineButton.Bind(State<AutoUpdate_DeviceAssociationRequired>.Instance.BtnBack);
	}
	
	// Button Confirm Dialog; called from State Machine 	
	protected void OnEnterFacebookLink_Prompt()
	{   
		Show(0);
		// Bind the state properties to the UI
		TitleLabel.Bind(State<FacebookLink_Prompt>.Instance.LblTitle);
		MessageLabel.Bind(State<FacebookLink_Prompt>.Instance.LblMessage);
		AcceptButton.Bind(State<FacebookLink_Prompt>.Instance.BtnOK);
		DeclineButton.Bind(State<FacebookLink_Prompt>.Instance.BtnCancel);
	}

	// Button Confirm Dialog; called from State Machine 	
	protected void OnEnterAutoUpdate_LogoutWarning()
	{   
		// DelayedInit registers this for AccountSettings_Logout, and it binds that state's
		// BtnYes/BtnBack.
		Show(0);
		// Bind the state properties to the UI
		TitleLabel.Bind(State<AccountSettings_Logout>.Instance.LblTitle);
		MessageLabel.Bind(State<AccountSettings_Logout>.Instance.LblMessage);
		AcceptButton.Bind(State<AccountSettings_Logout>.Instance.BtnYes);
		DeclineButton.Bind(State<AccountSettings_Logout>.Instance.BtnBack);
	}



	#region Design Elements


	/// <summary>
	/// These four widgets are shared by every registered state, and each enter handler re-binds all
	/// of them.
	/// </summary>
	public UIXLabel TitleLabel;

	public UIXLabel MessageLabel;
	
	public UIXLabeledButton AcceptButton;
	public UIXLabeledButton DeclineButton;
	
	#endregion

}
