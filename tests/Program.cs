// Starts and stops the program for a test, each time with a fresh data folder, and drives it with the
// start's typed commands.
using System;
using System.IO;
using System.Linq;
using Run;
using UnityEngine;

namespace Tests
{
	public sealed class Program : IDisposable
	{
		/// <summary>The device's clock runs this many times faster than the real one in the tests.</summary>
		public const float ClockRate = 8f;

		public readonly string DataPath;
		readonly Display m_Display = new Display(TextWriter.Null);
		readonly Commands m_Commands;

		/// <summary>
		/// Starts the program. A first launch plays the tutorial after its first update; unless the test
		/// asks for it (tutorial: true), the player counts as having played it.
		/// </summary>
		public Program(string dataPath = null, bool offline = true, string serverData = null, bool tutorial = false)
		{
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
			EngineHost.ClockRate = ClockRate;
			Host.Start(DataPath, offline, serverData);
			m_Commands = new Commands(m_Display);
			if (!tutorial && RunUntil(() => SubSystem<UserAccountMgr>.Instance != null))
			{
				SubSystem<UserAccountMgr>.Instance.FirstTimeTutorialPlayed = true;
			}
		}

		public bool RunUntil(Func<bool> condition, float seconds = 10f)
		{
			return EngineHost.RunUntil(condition, seconds);
		}

		/// <summary>Runs the frames until a machine is in the named state; fails the test otherwise.</summary>
		public void Until(string state, float seconds = 10f)
		{
			if (!RunUntil(() => Commands.Current().Any(s => s.GetStateName() == state), seconds))
			{
				throw new TimeoutException("never reached " + state + "; current: " + string.Join(", ", Commands.Current().Select(s => s.GetStateName())));
			}
		}

		/// <summary>Runs typed commands (as `dotnet run --project run` reads them); fails the test on the first that fails.</summary>
		public void Do(params string[] lines)
		{
			foreach (string line in lines)
			{
				if (!m_Commands.Run(line))
				{
					throw new InvalidOperationException(line + ": " + Commands.LastError);
				}
			}
		}

		public void Dispose()
		{
			m_Display.Detach();
			Host.Stop();
		}
	}
}
