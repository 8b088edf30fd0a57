// Scene "SubSystems": one object per manager, with the inspector values the code reads.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildSubSystems()
		{
			Obj("SubSystems");
		}
	}
}
