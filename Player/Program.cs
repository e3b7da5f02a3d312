// Starts the game: dotnet run --project Player -- SCENES_DIR [--platform NAME], with commands on standard input.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: Player SCENES_DIR [--platform NAME]");
			return 2;
		}
		RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		int i = Array.IndexOf(args, "--platform");
		if (i >= 0) platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]);
		Host host = new Host(args[0], platform, Console.WriteLine);
		string line;
		while (!host.finished && (line = Console.ReadLine()) != null) host.command(line);
		host.quit();
		return 0;
	}
}
