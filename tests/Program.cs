// Starts and stops the program for a test, each time with a fresh data folder.
using System;
using System.IO;
using Run;
using UnityEngine;

namespace Tests
{
	public sealed class Program : IDisposable
	{
		public readonly string DataPath;

		public Program(string dataPath = null, bool offline = true)
		{
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			Host.Start(DataPath, offline);
		}

		public bool RunUntil(Func<bool> condition, float seconds = 10f)
		{
			return EngineHost.RunUntil(condition, seconds);
		}

		public void Dispose()
		{
			Host.Stop();
		}
	}
}
