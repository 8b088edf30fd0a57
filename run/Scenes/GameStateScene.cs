// Scene "GameState": the GameState machine with each state on a child object, the sub-machines wired
// into their parents' fields, and the stand-alone machines.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildGameState()
		{
			global::GameState gameState = Add<global::GameState>(Obj("GameState"));
			AddState<Launch>(gameState.transform);
			AddState<SelectLanguage>(gameState.transform);
		}
	}
}
