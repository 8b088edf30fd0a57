// The account-bar machine (a plain StateMachine on its own object): UserAccount_Pending first (it waits for
// a menu screen), then UserAccount_Ready (the bar while a menu screen shows).
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildUserAccount(StateMachine userAccount)
		{
			AddStates(userAccount.transform,
				typeof(UserAccount_Pending),
				typeof(UserAccount_Ready));
		}
	}
}
