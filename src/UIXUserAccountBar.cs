/*
 * Shows the logged-in user's name, level, experience, coins, active friends, flag and avatar while
 * a fixed set of states is active. DelayedInit subscribes to the enter and exit events of those
 * states and of the account-ready state. Entering any of them binds the bar's widgets to the
 * account-ready state's labels and buttons, then shows the bar. Exiting hides the bar unless a
 * listed state's InChain reports the next state. Each active frame refreshes the labels and the
 * experience slider, and toggles the unassociated-device and offline-mode indicators.
 */
using UnityEngine;



/// <summary> Displays information about the logged in user account. </summary>
public class UIXUserAccountBar : UIXPanel
{
	public UIXLabel LblName = null;
	public UIXLabel LblLevel = null;
	public UIXLabel LblXp = null;
	public UIXLabel LblActiveFriends = null;
	public UIXLabel LblCoins = null;
	public UIXLabeledButton BtnAccount = null;
	public UIXButton BtnCoins = null;
	public UIXButton BtnFriendsPlaying = null;

	public UIXLabeledButton BtnOfflineMode = null;
	public UIXLabeledButton BtnDeviceUnassociated = null;

	public UIXFlag Flag = null;

	public GameObject OfflineMode = null;
	public GameObject DeviceUnassociated = null;

	public UISlider ProgreesXP = null;

	public UIXAvatar Avatar = null;

	/// <summary>
	/// Filled and subscribed in DelayedInit; entering any of these states shows the bar, and
	/// leaving one hides it unless the next state is in a listed state's chain.
	/// </summary>
	public StateBase[] visibleStates;


	/// <summary>
	/// Records which connection status was last announced by sound, so each online/offline switch
	/// plays its sound once rather than every frame.
	/// </summary>
	private enum OfflineModeAnnoucedState
	{
		Online = 0,
		Offline = 1
	}

	/// <summary>
	/// Starting as Online means the first switch to simulated offline plays the failure sound.
	/// </summary>
	private OfflineModeAnnoucedState announcedState = OfflineModeAnnoucedState.Online;


	protected override void DelayedInit()
	{
		base.DelayedInit();

		visibleStates = new StateBase[]
		{
			State<MainMenu>.Instance,
			State<SongSelect>.Instance,
			State<SongDetails>.Instance,
			State<Results_Ready>.Instance,
			State<ScoreOverview>.Instance,
			State<AwardOverview>.Instance
		};

		foreach (StateBase state in visibleStates)
		{
			state.OnEnterState += OnEnterState;
			state.OnExitState += OnExitState;
		}


		// The account-ready state is subscribed as well, so entering or leaving it also shows or
		// hides the bar.
		State<UserAccount_Ready>.Instance.OnEnterState += OnEnterState;
		State<UserAccount_Ready>.Instance.OnExitState += OnExitState;
	}


	private void OnEnterState(StateBase callingState, StateBase priorState)
	{
		UserAccount_Ready stateInstance = State<UserAccount_Ready>.Instance;
		// Until the account-ready state is initialised nothing is bound and the bar stays hidden.
		if (stateInstance.isInited)
		{
			LblName.Bind(stateInstance.LblName);
			LblLevel.Bind(stateInstance.LblLevel);
			LblXp.Bind(stateInstance.LblXp);
			LblActiveFriends.Bind(stateInstance.LblActiveFriends);
			LblCoins.Bind(stateInstance.LblCoins);
			BtnCoins.Bind(stateInstance.BtnCoins);
			BtnOfflineMode.Bind(stateInstance.BtnOfflineMode);
			BtnDeviceUnassociated.Bind(stateInstance.BtnDeviceUnassociated);
			Flag.Refresh(State<UserAccount_Ready>.Instance.CountryCode);
			BtnAccount.Bind(stateInstance.BtnAccount);

			// The avatar is optional; every other widget here must be assigned.
			if (Avatar != null)
			{
				Avatar.Show();
			}

			Show();
		}
	}

	private void OnExitState(StateBase callingState, StateBase nextState)
	{
		// Staying within a listed state's chain keeps the bar up; only a move outside all of them
		// hides it.
		foreach (StateBase state in visibleStates)
		{
			if (this != state)
			{
				if (state.InChain(nextState))
				{
					return;
				}
			}
		}

		if (Avatar != null)
		{
			Avatar.Hide();
		}

		Hide();
	}

	protected override void ActiveUpdate()
	{
		base.ActiveUpdate();

		LblName.Refresh();
		// Fraction of the current level reached, clamped to 0..1. For example, Experience 1500,
		// LevelFactor 1000 and NextLevelFactor 2000 give 0.5.
		ProgreesXP.value = Mathf.Clamp01((SubSystem<UserAccountMgr>.Instance.Experience - SubSystem<UserAccountMgr>.Instance.LevelFactor) / (SubSystem<UserAccountMgr>.Instance.NextLevelFactor - SubSystem<UserAccountMgr>.Instance.LevelFactor));
		LblXp.Refresh();
		LblLevel.Refresh();
		LblCoins.Refresh();
		LblActiveFriends.Refresh();
		Flag.Refresh( State<UserAccount_Ready>.Instance.CountryCode );

		// The device indicator is collapsed to zero width instead of deactivated, and only while
		// it is active. It is shown only for a non-guest account without a valid device
		// association; a guest, or a valid association, collapses it.
		if (DeviceUnassociated != null)
		{
			if (SubSystem<UserAccountMgr>.Instance.IsGuest || SubSystem<UserAccountMgr>.Instance.ValidDeviceAssociation)
			{
				if (true == DeviceUnassociated.activeSelf)
				{
					DeviceUnassociated.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);
				}
			}
			else if (false == SubSystem<UserAccountMgr>.Instance.IsGuest && false == SubSystem<UserAccountMgr>.Instance.ValidDeviceAssociation)
			{
				if (true == DeviceUnassociated.activeSelf)
				{
					DeviceUnassociated.transform.localScale = Vector3.one;
				}
			}
		}

		// Offline indicator: while offline is simulated it is activated at full scale; otherwise
		// it is collapsed and deactivated. Each activation or deactivation plays a sound only if
		// announcedState still holds the opposite status.
		if (OfflineMode != null)
		{
			if (SubSystem<ConnectionMgr>.Instance.SimulateOfflineMode)
			{
				if (false == OfflineMode.activeSelf)
				{
					if (OfflineModeAnnoucedState.Online == announcedState)
					{
						SubSystem<AudioMgr>.Instance.SFX.WifiConnectionFailed.Play();
						announcedState = OfflineModeAnnoucedState.Offline;
					}

					OfflineMode.SetActive(true);
				}

				OfflineMode.transform.localScale = Vector3.one;
			}
			else
			{
				// The zero-width scale is applied before deactivation, so a later reactivation
				// starts collapsed until the scale is reset.
				OfflineMode.transform.localScale = new Vector3(0.0f, 1.0f, 1.0f);

				if (true == OfflineMode.activeSelf)
				{
					if (OfflineModeAnnoucedState.Offline == announcedState)
					{
						SubSystem<AudioMgr>.Instance.SFX.WifiConnectionSucceeded.Play();
						announcedState = OfflineModeAnnoucedState.Online;
					}

					OfflineMode.SetActive(false);
				}
			}
		}
	}
}
