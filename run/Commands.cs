// The typed commands of the start, one a line (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Run
{
	public class Commands
	{
		readonly Display m_Display;

		public bool Quit { get; private set; }

		public Commands(Display display)
		{
			m_Display = display;
		}

		public void Run(string line)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				return;
			}
			try
			{
				switch (words[0])
				{
					case "quit":
						Quit = true;
						break;
					case "wait":
						EngineHost.RunFor(Number(words[1]));
						break;
					case "until":
						if (!EngineHost.RunUntil(() => Current().Any(s => s.GetStateName() == words[1]), Number(words[2])))
						{
							Console.WriteLine("timed out waiting for " + words[1]);
						}
						break;
					case "show":
						Show();
						break;
					default:
						Console.WriteLine("unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
			{
				Console.WriteLine("bad arguments: " + line);
			}
		}

		static float Number(string text)
		{
			return float.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>The current state of each machine in the scenes.</summary>
		public static StateBase[] Current()
		{
			return UnityEngine.Object.FindObjectsOfType<StateMachine>().Select(m => m.GetCurrentState()).Where(s => s != null).ToArray();
		}

		void Show()
		{
			foreach (StateMachine machine in UnityEngine.Object.FindObjectsOfType<StateMachine>())
			{
				StateBase state = machine.GetCurrentState();
				Console.WriteLine(machine.name + ": " + (state != null ? state.GetStateName() : "-"));
			}
		}
	}
}
