// PlaySong's sub-machine: PlaySong_Inactive first ([DefaultSubstate]; also exitState), the live
// validate/cache/load steps with PlaySong_Finished (finishedState), the login and subscription waits,
// the older pay-per-song and in-flow login states, and the generated arcade states.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildPlaySong(PlaySong playSong)
		{
			StateMachine sm = playSong.SubSM = SubMachine(playSong, "PlaySong.SubSM");
			Transform states = sm.transform;
			// PlaySong_Inactive is added first and on its own, because the same instance must also
			// be stored as exitState.
			playSong.exitState = AddState<PlaySong_Inactive>(states);
			AddStates(states,
				typeof(PlaySong_Validate),
				typeof(PlaySong_ValidateFailed),
				typeof(PlaySong_Cache),
				typeof(PlaySong_CacheFailed),
				typeof(PlaySong_CacheAborted),
				typeof(PlaySong_Loading),
				typeof(PlaySong_LoadFailed),
				typeof(PlaySong_Loaded));
			// PlaySong_Finished is added singly so that PlaySong keeps this instance as
			// finishedState, right after the load steps.
			playSong.finishedState = AddState<PlaySong_Finished>(states);
			AddStates(states,
				typeof(PlaySong_RequireLogin),
				typeof(PlaySong_WaitForAccountSettings),
				typeof(PlaySong_RequireSubscription),
				typeof(PlaySong_WaitForSubscription),
				typeof(PlaySong_RequirePremium),
				typeof(PlaySong_ShowMarketplace),
				typeof(PlaySong_BuyingSong),
				typeof(PlaySong_BuySongSucceeded),
				typeof(PlaySong_BuySongFailed),
				typeof(PlaySong_BuyingSinglePlay),
				typeof(PlaySong_BuySinglePlaySucceeded),
				typeof(PlaySong_BuySinglePlayFailed),
				typeof(PlaySong_RequireUpdate),
				typeof(PlaySong_ConnectionError),
				typeof(PlaySong_Login),
				typeof(PlaySong_LoggingIn),
				typeof(PlaySong_LoginFailed),
				typeof(PlaySong_LoginSucceeded),
				typeof(PlaySong_RecoverPassword),
				typeof(PlaySong_NewAccount),
				typeof(PlaySong_CreatingAccount),
				typeof(PlaySong_CreateAccountSucceeded),
				typeof(PlaySong_CreateAccountFailed));
			// This state is added singly because its instance is kept in PlaySong's
			// userValidationRequiredState field.
			playSong.userValidationRequiredState = AddState<PlaySong_UserValidationActionRequired>(states);
			AddStates(states,
				typeof(PlaySong_Arcade_Inactive),
				typeof(PlaySong_Arcade_Finished));
		}
	}
}
