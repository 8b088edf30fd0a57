// Settings' sub-machine: Settings_Inactive first, then one state a tab.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildSettings(Settings settings)
		{
			// Settings_Inactive comes first. A new tab needs its Settings_* state listed here.
			StateMachine sm = settings.SubSM = SubMachine(settings, "Settings.SubSM");
			AddStates(sm.transform,
				typeof(Settings_Inactive),
				typeof(Settings_Game),
				typeof(Settings_Volume),
				typeof(Settings_Language),
				typeof(Settings_SongManager),
				typeof(Settings_Facebook),
				typeof(Settings_Twitter),
				typeof(Settings_Other));
		}
	}
}
