/*
 * Network-waiting overlay tied to a list of network-bound states: marketplace, song purchase,
 * account, auto-update and results. Entering one shows the overlay if ConnectionMgr can connect,
 * otherwise schedules a hide. Leaving to a state outside every listed chain schedules a hide,
 * delayed one second when the agreements-check state is initialised. A second list of guest age
 * and agreement states sets a suppress flag while active, which hides the overlay at once.
 * ActiveUpdate runs the hide countdown and otherwise keeps the overlay matching wasVisible and
 * suppress.
 */
using System.Linq;

using UnityEngine;

public class UIXWaitingForNetwork : UIXPanel
{
	/// <summary>
	/// Null entries are skipped when subscribing to these states' events.
	/// </summary>
	private StateBase[] handlingNetworkChangesForStates;
	private StateBase[] handlingNetworkChangesWithCallbackForStates;

	/// <summary>
	/// A single flag, not a count: exiting any of the callback states clears it, even if another of
	/// them is still active.
	/// </summary>
	private bool suppress = false;

	private bool forceHide = false;
	/// <summary>
	/// Seconds left before a scheduled hide; it counts down only while forceHide is set and the
	/// overlay is visible.
	/// </summary>
	private float forceHideTimeDelay = 0.0f;

	/// <summary>
	/// Records that the overlay should be up, so ActiveUpdate can show it again once suppression
	/// ends.
	/// </summary>
	private bool wasVisible = false;

	protected override void DelayedInit()
	{
		base.DelayedInit();

		handlingNetworkChangesForStates = new StateBase[]
		{
			State<Marketplace_GetOffers>.Instance,
			State<Marketplace_BuySubscription>.Instance,
			State<Marketplace_BuyOffer>.Instance,
			State<Marketplace_VerifyReceipt>.Instance,
			State<Marketplace_VerifyAdWatched>.Instance,
			State<PlaySong_Validate>.Instance,
			State<PlaySong_BuyingSong>.Instance,
			State<PlaySong_BuyingSinglePlay>.Instance,
			State<AccountSettings_LoggingIn>.Instance,
			State<AccountSettings_CreatingAccount>.Instance,
			State<AccountSettings_CheckNewAccountCredentials>.Instance,
			State<AccountSettings_CheckTermsOfService>.Instance,
			State<AccountSettings_AcceptTermsOfService>.Instance,
			State<AccountSettings_CheckEndUserLicenceAgreement>.Instance,
			State<AccountSettings_AcceptEndUserLicenceAgreement>.Instance,
			State<AccountSettings_AddingFriend>.Instance,
			State<AccountSettings_SubmitFlag>.Instance,
			State<AutoUpdate_ValidateSession>.Instance,
			State<AutoUpdate_SyncAwards>.Instance,
			State<AutoUpdate_SyncInfo>.Instance,
			State<AutoUpdate_CheckAgreements>.Instance,
			State<AutoUpdate_SyncProfile>.Instance,
			State<Results_Pending>.Instance,
		};

		handlingNetworkChangesWithCallbackForStates = new StateBase[]
		{
			State<AccountSettings_GuestAccountVerifyAge>.Instance,
			State<AccountSettings_GuestAccountVerifyAgeFailed>.Instance,
			State<AccountSettings_CheckGuestTermsOfService>.Instance,
			State<AccountSettings_CheckGuestEndUserLicenceAgreement>.Instance,
			State<AccountSettings_ShowGuestTermsOfService>.Instance,
			State<AccountSettings_ShowGuestEndUserLicenceAgreement>.Instance,
			State<AccountSettings_PromptDeclineGuestTermsOfService>.Instance,
			State<AccountSettings_PromptDeclineGuestEndUserLicenceAgreement>.Instance
		};

		foreach (StateBase handlingNetworkChangesForState in handlingNetworkChangesForStates)
		{
			if (handlingNetworkChangesForState != null)
			{
				handlingNetworkChangesForState.OnEnterState += OnEnterState;
				handlingNetworkChangesForState.OnExitState += OnExitState;
			}
		}

		foreach (StateBase state in handlingNetworkChangesWithCallbackForStates)
		{
			if (state != null)
			{
				state.OnEnterState += OnSuppress;
				state.OnExitState += OnUnsuppress;
			}
		}
	}

	private void OnSuppress(StateBase callingState, StateBase priorState)
	{
		suppress = true;
	}

	private void OnUnsuppress(StateBase callingState, StateBase nextState)
	{
		suppress = false;
	}

	private void OnEnterState(StateBase callingState, StateBase priorState)
	{
		// When connecting is possible, a hidden overlay cancels any pending hide and shows. When
		// it is not, a visible overlay gets an immediate hide and is not restored after
		// suppression.
		if (SubSystem<ConnectionMgr>.Instance.CanConnect)
		{
			if (!IsVisible)
			{
				forceHide = false;
				forceHideTimeDelay = 0.0f;
				Show();

				wasVisible = true;
			}
		}
		else
		{
			if (IsVisible)
			{
				forceHide = true;
				forceHideTimeDelay = 0.0f;
			}

			wasVisible = false;
		}
	}

	private void OnExitState(StateBase callingState, StateBase nextState)
	{
		// Moving into any listed state's chain keeps the overlay and its flags unchanged.
		if (handlingNetworkChangesForStates.Where(a => a.InChain(nextState)).Any())
		{
			return;
		}

		wasVisible = false;
		forceHide = true;

		if (State<AutoUpdate_CheckAgreements>.Instance.isInited)
		{
			// With the one-second delay at 60 frames per second, the overlay hides after about 60
			// active frames.
			forceHideTimeDelay = 1.0f;
		}
		else
		{
			forceHideTimeDelay = 0.0f;
		}
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();

		if (forceHide && IsVisible)
		{
			forceHideTimeDelay -= Time.deltaTime;
			// Suppression ends the countdown early, so a suppressing state hides the overlay on
			// the next frame.
			if (forceHideTimeDelay <= 0.0f || suppress)
			{
				forceHideTimeDelay = 0.0f;

				forceHide = false;
				Hide();
			}
		}
		else if (wasVisible)
		{
			// Without a pending hide, the overlay follows the suppress flag while wasVisible
			// holds: hidden while suppressed, shown again after suppression ends.
			if (IsVisible && suppress)
			{
				Hide();
			}
			else if (!IsVisible && !suppress)
			{
				Show();
			}
		}
	}
}
