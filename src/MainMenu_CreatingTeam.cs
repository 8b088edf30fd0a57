/*
 * Sends a create-team request with the name passed to Configure, then moves to the success or
 * failure state, depending on which callback fires. Configure must run before the state is
 * entered, because EnterState hands the stored name straight to the request. The handlers are
 * attached on entry. They are detached by whichever callback fires and again on exit, so a
 * response that arrives after leaving this state is not handled here.
 */
using UnityEngine;

public class MainMenu_CreatingTeam : State<MainMenu_CreatingTeam>
{
	protected string teamName;

	public MainMenu_CreatingTeam() : base() {}
	
	public void Configure(string teamName)
	{
		this.teamName = teamName;
	}

	public override void EnterState(StateBase priorState)
	{
		base.EnterState(priorState);

		//
		// Attempt create team
		//

		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestSucceeded += OnCreateTeamSucceeded;
		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestFailed += OnCreateTeamFailed;
		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.Execute(teamName);
	}

	public override void ExitState(StateBase nextState)
	{
		//
		// Detatch events
		//

		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestSucceeded -= OnCreateTeamSucceeded;
		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestFailed -= OnCreateTeamFailed;

		base.ExitState(nextState);
	}

	protected void OnCreateTeamSucceeded(bool serverHasMoreData)
	{
		//
		// Detatch events
		//

		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestSucceeded -= OnCreateTeamSucceeded;
		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestFailed -= OnCreateTeamFailed;

		//
		// Goto success state
		//

		StateMachine.GotoState(State<MainMenu_CreateTeamSucceeded>.Instance);
	}

	protected void OnCreateTeamFailed(int responseCode, string reason, bool serverProvidedReason)
	{
		//
		// Detatch events
		//

		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestSucceeded -= OnCreateTeamSucceeded;
		SubSystem<UserAccountMgr>.Instance.CreateTeamRequest.OnRequestFailed -= OnCreateTeamFailed;

		//
		// Goto failed state
		//

		State<MainMenu_CreateTeamFailed>.Instance.Configure(reason);
		StateMachine.GotoState(State<MainMenu_CreateTeamFailed>.Instance);
	}
}
