// Scene "Database": DbSystem and its tables.
using UnityEngine;

namespace Run
{
	public static partial class Scenes
	{
		static void BuildDatabase()
		{
			Obj("Database");
		}
	}
}
