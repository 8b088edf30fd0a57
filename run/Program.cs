// The start command: `dotnet run --project run [-- --data DIR] [--script FILE] [--offline]`.
// It boots the game and reads commands, one a line, from standard input or from the script.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Run
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = null;
			string script = null;
			bool offline = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": data = args[++i]; break;
					case "--script": script = args[++i]; break;
					case "--offline": offline = true; break;
					default:
						Console.Error.WriteLine("usage: run [--data DIR] [--script FILE] [--offline]");
						return 2;
				}
			}

			TextReader input = script != null ? new StringReader(File.ReadAllText(script)) : Console.In;
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = input.ReadLine()) != null)
				{
					lines.Add(line);
				}
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();

			Display display = new Display(Console.Out);
			Host.Start(data, offline);
			Commands commands = new Commands(display);
			while (!commands.Quit && !EngineHost.QuitRequested)
			{
				if (lines.TryTake(out string line))
				{
					commands.Run(line);
				}
				else if (lines.IsCompleted)
				{
					break;
				}
				else
				{
					EngineHost.Step();
				}
			}
			Host.Stop();
			return 0;
		}
	}
}
