/*
 * Runs the account-settings popups as a state machine whose idle state is
 * AccountSettings_Inactive. Every Request method acts only while that idle state is active. When
 * it acts, it hooks OnExitAccountSettings onto the idle state's OnEnterState, configures the
 * target state where needed, switches to the target and returns true. In every other case it
 * returns false and changes nothing. When the flow later re-enters the idle state, the hook
 * removes itself and raises OnAccountSettingsClosed, so callers learn when the popup they asked
 * for has finished. Access goes through a scene instance that Instance finds lazily.
 */
using UnityEngine;
using System;

public class AccountSettings : StateMachine
{
	#region Fields

	/// <summary>
	/// Cached result of the Instance lookup; it stays null until a scene object carrying this
	/// component is found.
	/// </summary>
	static AccountSettings s_Instance = null;
	/// <summary>
	/// Raised from OnExitAccountSettings after a requested popup returns to the idle state; it may
	/// be null when nothing listens.
	/// </summary>
	public AccountSettingsClosedEvent OnAccountSettingsClosed;

	#endregion	// Fields

	

	#region StateMachine

	/// <summary>
	/// Acts only while offline mode is being simulated; with the idle state active but simulation
	/// off, it returns false without subscribing, so no close event follows.
	/// </summary>
	public bool RequestOfflineModePrompt()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			if(SubSystem<ConnectionMgr>.Instance.SimulateOfflineMode)
			{
				// Subscribing before the transition means the next entry into the idle state, once
				// the prompt is done, reports the close.
				State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
				this.GotoState(State<AccountSettings_OfflineModePrompt>.Instance);
				return true;
			}
		}

		return false;
	}

	public bool RequestDeviceUnassociatedPrompt()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_DeviceUnassociatedPrompt>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestAcceptFriend(Friend friend)
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			// Configure runs before GotoState so the dialog already holds the friend when it is
			// entered.
			State<AccountSettings_AcceptFriend>.Instance.Configure(friend);
			this.GotoState(State<AccountSettings_AcceptFriend>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestRemoveFriend(Friend friend)
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			State<AccountSettings_RemoveFriend>.Instance.Configure(friend);
			this.GotoState(State<AccountSettings_RemoveFriend>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestBlockFriend(Friend friend)
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			State<AccountSettings_BlockFriend>.Instance.Configure(friend);
			this.GotoState(State<AccountSettings_BlockFriend>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestUnblockFriend(Friend friend)
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			State<AccountSettings_UnblockFriend>.Instance.Configure(friend);
			this.GotoState(State<AccountSettings_UnblockFriend>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestOpenSelectFlag()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_SelectFlag>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestCreateNewAccount()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_NewAccount>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestLoginExistingAccount()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_Login>.Instance);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true only for a guest whose EULA and terms are not current; guests who are up to
	/// date and registered users get false and no transition.
	/// </summary>
	public bool RequestCheckGuestAgreements()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			if(SubSystem<UserAccountMgr>.Instance.IsGuest && !SubSystem<UserAccountMgr>.Instance.IsGuestEulaAndTosCurrent)
			{
				State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
				this.GotoState(State<AccountSettings_GuestAccountVerifyAge>.Instance);
				return true;
			}
		}

		return false;
	}

	public bool RequestCheckAgreements()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			// Guests and registered users get separate terms checks; in both cases the close hook
			// is already attached.
			if(SubSystem<UserAccountMgr>.Instance.IsGuest)
				this.GotoState(State<AccountSettings_CheckGuestTermsOfService>.Instance);
			else
				this.GotoState(State<AccountSettings_CheckTermsOfService>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestPromptGuestAccount()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_Guest>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestLogout()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_Logout>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestChangeAvatar()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_ChangeAvatar>.Instance);
			return true;
		}

		return false;
	}

	public bool RequestAddFriend()
	{
		if(State<AccountSettings_Inactive>.Instance.IsActive)
		{
			State<AccountSettings_Inactive>.Instance.OnEnterState += this.OnExitAccountSettings;
			this.GotoState(State<AccountSettings_AddFriend>.Instance);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Matches the OnEnterState handler signature; neither state argument is read.
	/// </summary>
	void OnExitAccountSettings(StateBase priorState, StateBase nextState)
	{
		// Removing itself first makes the hook one-shot, so later idle entries not started by a
		// request raise nothing.
		State<AccountSettings_Inactive>.Instance.OnEnterState -= this.OnExitAccountSettings;

		if(OnAccountSettingsClosed.NotNull())
			OnAccountSettingsClosed();
	}

	#endregion	// StateMachine



	#region Singleton

	/// <summary>
	/// On first use it searches every scene GameObject and keeps the first one that carries an
	/// AccountSettings component; if none is found, the field stays null and the search repeats on
	/// the next access.
	/// </summary>
	public static AccountSettings Instance
	{
		get
		{
			if(s_Instance == null)
			{
				GameObject[] rootObjArr = (GameObject[])UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject));
				if(rootObjArr != null)
				{
					foreach(GameObject rootObj in rootObjArr)
					{
						// The field is overwritten on each pass, so it becomes non-null only at a
						// match, which ends the loop.
						s_Instance = rootObj.GetComponent<AccountSettings>();
						if(s_Instance != null)
							break;
					}
				}
			}

			return s_Instance;
		}
	}

	#endregion	// Singleton

	/// <summary>
	/// Signature of OnAccountSettingsClosed: no arguments and no result.
	/// </summary>
	public delegate void AccountSettingsClosedEvent();
}
