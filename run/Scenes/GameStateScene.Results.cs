// Results' sub-machine: Results_Inactive first, Pending, LevelUp, RankUp, Ready (readyState, with its own
// sub-machine and ParentSM = this one), Continue (continueState), Replay (replayState), and the generated
// arcade states. Results_Ready's sub-machine: Results_Ready_Base first, then its popups.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildResults(Results results)
		{
			StateMachine sm = results.SubSM = SubMachine(results, "Results.SubSM");
			Transform states = sm.transform;
			AddStates(states,
				typeof(Results_Inactive),
				typeof(Results_Pending));
			AddState<Results_LevelUp>(states, s => s.DisplayTime = 3f);
			AddState<Results_RankUp>(states, s => s.DisplayTime = 3f);
			Results_Ready ready = AddState<Results_Ready>(states, s => s.RotateScoreTime = 5f);
			results.readyState = ready;
			ready.ParentSM = sm;
			results.continueState = AddState<Results_Continue>(states);
			results.replayState = AddState<Results_Replay>(states);
			AddStates(states,
				typeof(Results_Arcade_Inactive),
				typeof(Results_Arcade_Finished));

			StateMachine readySM = ready.SubSM = SubMachine(ready, "Results_Ready.SubSM");
			AddStates(readySM.transform,
				typeof(Results_Ready_Base),
				typeof(Results_Ready_AutoPostDelay),
				typeof(Results_Ready_ShareOptions),
				typeof(Results_Ready_ShareScreenshot),
				typeof(Results_Ready_SongFriendRankings),
				typeof(Results_Ready_SongGlobalRankings));
		}
	}
}
