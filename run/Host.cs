// The start: registers the scenes, creates the boot object, and steps the engine's frames. The tests
// start the program through this class too.
using System;
using UnityEngine;

namespace Run
{
	public static class Host
	{
		public static Main Main { get; private set; }

		/// <summary>Starts the program with its data folder (null keeps the current one).</summary>
		public static void Start(string dataPath = null, bool offline = false)
		{
			if (dataPath != null)
			{
				Application.persistentDataPath = dataPath;
			}
			Scenes.Register();
			Main = Scenes.Boot();
		}

		/// <summary>Ends the program: quits the engine and forgets every object, so a new start may follow.</summary>
		public static void Stop()
		{
			EngineHost.Shutdown();
			Main = null;
		}
	}
}
