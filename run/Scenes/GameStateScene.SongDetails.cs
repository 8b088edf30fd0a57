// SongDetails' sub-machine: SongDetails_Base first (the popups return to it), then the popups.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildSongDetails(SongDetails songDetails)
		{
			StateMachine sm = songDetails.SubSM = SubMachine(songDetails, "SongDetails.SubSM");
			AddStates(sm.transform,
				typeof(SongDetails_Base),
				typeof(SongDetails_Info),
				typeof(SongDetails_Options),
				typeof(SongDetails_SongFriendRankings),
				typeof(SongDetails_SongGlobalRankings));
		}
	}
}
