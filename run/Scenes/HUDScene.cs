// Scene "HUD": the gameplay presentation.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildHUD()
		{
			Obj("HUD");
		}
	}
}
