/*
 * Runs the startup sync and update flow as a nested state machine and watches where it ends up.
 * EnterState turns offline simulation off and starts the sub machine at session validation. Update
 * checks the sub machine each frame against three configured states. On finishedState it enters
 * the main menu or the first-time tutorial. On loginState or accountSetupState it opens account
 * setup. ExitState parks the sub machine so it stops running once this state is left.
 */
using UnityEngine;

public class AutoUpdate : State<AutoUpdate>
{
	public StateMachine SubSM;
	/// <summary>
	/// These three fields are compared by reference in Update and must be assigned to states that
	/// the sub machine can reach.
	/// </summary>
	public StateBase finishedState;								// Entry point to game
	public StateBase loginState;
	public StateBase accountSetupState;

	public AutoUpdate()
	{

	}

	public override void EnterState (StateBase priorState)
	{
		base.EnterState (priorState);

		// Start updates
		SubSystem<AudioMgr>.Instance.Announcer.BeginSyncAndUpdate.Play();
		SubSystem<ConnectionMgr>.Instance.SimulateOfflineMode = false;
		SubSM.GotoState(State<AutoUpdate_ValidateSession>.Instance);
	}

	public override void ExitState (StateBase nextState)
	{
		// Parking the sub machine prevents its states from acting after the outer flow has moved
		// on.
		SubSM.GotoState(State<AutoUpdate_Inactive>.Instance);
		base.ExitState (nextState);
	}

	protected override void Update()
	{
		base.Update();

		if (SubSM.GetCurrentState () == finishedState)
		{
			// The tutorial runs only when registration is required and the tutorial has not been
			// played yet.
			if (SubSystem<UserAccountMgr>.Instance.IsRegistrationRequired == false || SubSystem<UserAccountMgr>.Instance.FirstTimeTutorialPlayed)
			{
				StateMachine.GotoState(State<MainMenu>.Instance);
			}
			else 
			{
				// The tutorial requires paying TOT attention to the game
				// so play the first available easy chart

				// Get first available chart
				foreach (Song song in SubSystem<LibraryMgr>.Instance.TutorialSongs)
				{
					if (song.IsAccessible)
					{
						Chart chart = song.EasyChart;
						if (chart != null)
						{
							// The first accessible song with a non-null easy chart wins, and the
							// loop stops there.
							SubSystem<GameplayMgr>.Instance.Configure(chart);
							break;
						}
					}
				}

				// The tutorial is marked as played even when no chart was found, so the next pass
				// goes straight to the menu.
				SubSystem<UserAccountMgr>.Instance.FirstTimeTutorialPlayed = true;

				// Only let it go further if we have a valid chart
				if (SubSystem<GameplayMgr>.Instance.CurrentChart != null)
				{
					SubSystem<GameplayMgr>.Instance.TutorialSystem = true;
					// The tutorial song is started on the Settings state's machine, not on this
					// one.
					State<Settings>.Instance.StateMachine.GotoState(State<PlaySong>.Instance);
				}
				else
				{
					StateMachine.GotoState(State<MainMenu>.Instance);
				}
			}
		}
		else if (SubSM.GetCurrentState() == loginState)
		{
			// Passing true here and false for the guest case below selects different account setup
			// modes.
			State<SetupAccount>.Instance.Configure(true);
			StateMachine.GotoState(State<SetupAccount>.Instance);
		}
		else if (SubSM.GetCurrentState() == accountSetupState)
		{
			// Reaching the account setup state does nothing unless the user is a guest.
			if (SubSystem<UserAccountMgr>.Instance.IsGuest)
			{
				State<SetupAccount>.Instance.Configure(false);
				StateMachine.GotoState(State<SetupAccount>.Instance);
			}
		}
	}
}
