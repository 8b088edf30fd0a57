// MainMenu's three sub-machines, which MainMenu itself never drives: the older in-menu account panel
// (SubUserAccountSM, which nothing enters: it starts with no current state, its states idle), and
// the add-friend panel with the team panel (one machine in both SubAddFriendSM and SubCreateTeamSM: the
// team states close into MainMenu_AddFriendInactive, its idle state).
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildMainMenu(MainMenu mainMenu)
		{
			StateMachine account = mainMenu.SubUserAccountSM = SubMachine(mainMenu, "MainMenu.SubUserAccountSM");
			AddStates(account.transform,
				typeof(MainMenu_InitAccount),
				typeof(MainMenu_Guest),
				typeof(MainMenu_LoggedIn),
				typeof(MainMenu_Login),
				typeof(MainMenu_LoginSucceeded),
				typeof(MainMenu_Logout),
				typeof(MainMenu_NewAccount),
				typeof(MainMenu_CreatingAccount));
			account.enabled = false;
			foreach (StateBase state in account.GetComponentsInChildren<StateBase>())
			{
				state.enabled = false;
			}

			StateMachine friend = mainMenu.SubAddFriendSM = mainMenu.SubCreateTeamSM = SubMachine(mainMenu, "MainMenu.SubAddFriendSM");
			AddStates(friend.transform,
				typeof(MainMenu_AddFriendInactive),
				typeof(MainMenu_AddFriend),
				typeof(MainMenu_AddingFriend),
				typeof(MainMenu_AddFriendSucceeded),
				typeof(MainMenu_AddFriendFailed),
				typeof(MainMenu_CreateTeam),
				typeof(MainMenu_CreatingTeam),
				typeof(MainMenu_CreateTeamSucceeded),
				typeof(MainMenu_CreateTeamFailed));
		}
	}
}
