// Starts the game on the engine stand-in and reads the player's commands from standard input, one a line.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int seed = 1;
		string prefs = Environment.GetEnvironmentVariable("GAME_PREFS");
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
			else if (args[i] == "--prefs") prefs = args[i + 1];
		}
		if (string.IsNullOrEmpty(prefs))
			prefs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".glassbeams", "playerprefs.txt");
		Commands.Start(seed, prefs);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			string output = Commands.Do(line);
			if (output.Length > 0) Console.WriteLine(output);
		}
		return 0;
	}
}
