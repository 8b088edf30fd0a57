// The start: starts the game-server stand-in (unless offline), registers the scenes, creates the boot
// object, and steps the engine's frames. The tests start the program through this class too.
using System;
using System.IO;
using UnityEngine;

namespace Run
{
	public static class Host
	{
		public static Main Main { get; private set; }
		/// <summary>The game-server stand-in of this start (null when offline).</summary>
		public static GameServer.Server Server { get; private set; }
		/// <summary>"127.0.0.1:PORT" of the game-server stand-in, for ConnectionMgr's `host` (null when offline).</summary>
		public static string ServerHost { get { return Server?.Host; } }

		/// <summary>Starts the program with its data folder (null keeps the current one); offline starts no server;
		/// serverData is the server's data folder (null: GameServer/Data beside the program). The server keeps its
		/// records in GameServer/records.json inside the program's data folder.</summary>
		public static void Start(string dataPath = null, bool offline = false, string serverData = null)
		{
			if (dataPath != null)
			{
				Application.persistentDataPath = dataPath;
			}
			if (!offline)
			{
				Server = GameServer.Server.Start(serverData, Path.Combine(Application.persistentDataPath, "GameServer", "records.json"));
				EngineHost.TrustedCertificate = Server.Certificate;
			}
			Scenes.Register();
			Main = Scenes.Boot();
		}

		/// <summary>Ends the program: quits the engine and forgets every object, so a new start may follow.</summary>
		public static void Stop()
		{
			EngineHost.Shutdown();
			Main = null;
			Server?.Stop();
			Server = null;
			EngineHost.TrustedCertificate = null;
		}
	}
}
