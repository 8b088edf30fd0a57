// Scene "UI": the UIX panels and the NGUI objects their inspector fields name.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildUI()
		{
			Obj("UI Root");
		}
	}
}
