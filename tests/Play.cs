using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Plays the game as a player would: the example's scene, its typed commands and its screen text.</summary>
public static class Play
{
	public static GameManager Game { get { return Scene.managers.GetComponent<GameManager>(); } }

	/// <summary>The sounds of every screen shown since the start.</summary>
	public static string Heard { get; private set; }

	/// <summary>Builds the example's scene with a fixed seed and runs its first frames.</summary>
	public static void Start(string prefs = null, int seed = 1)
	{
		Heard = "";
		BlockGenerator.temporarySuspend = false;
		EngineHost.Log = TextWriter.Null;
		Commands.Start(seed, prefs);
	}

	/// <summary>Runs the commands and returns what the last one printed.</summary>
	public static string Do(params string[] commands)
	{
		string output = "";
		foreach (string c in commands) output = Commands.Do(c);
		return output;
	}

	/// <summary>The texts shown in one group of the screen, top to bottom.</summary>
	public static string[] Shown(string group)
	{
		string line = Screen.Split('\n').FirstOrDefault(l => l.StartsWith(group + ": "));
		return line == null ? new string[0] : line.Substring(group.Length + 2).Split(new[] { " | " }, StringSplitOptions.None);
	}

	public static string Screen {
		get {
			string screen = Commands.Show();
			Heard += screen.Split('\n').FirstOrDefault(l => l.StartsWith("sounds: ")) + "\n";
			return screen;
		}
	}

	/// <summary>The rows of the board shown, top to bottom, each after its row number.</summary>
	public static string[] Board {
		get { return Screen.Split('\n').SkipWhile(l => !l.StartsWith("board x")).Skip(1).TakeWhile(l => l.Length > 5 && int.TryParse(l.Substring(0, 4), out int row)).Select(l => l.Substring(5)).ToArray(); }
	}

	/// <summary>Runs frames until the condition holds; false if it did not within the seconds.</summary>
	public static bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds / EngineHost.FrameStep; i++) {
			if (condition()) return true;
			EngineHost.Step();
		}
		return condition();
	}

	public static GameObject Find(string name) { return EngineHost.SceneObjects.First(g => g.name == name); }

	/// <summary>Starts an arcade level from the level select, with the generator held, and waits for GO.</summary>
	public static void EmptyLevel(int level)
	{
		BlockGenerator.temporarySuspend = true;
		Do("click START GAME", "click ARCADE", "click LEVEL SELECT");
		if (level > 5) Do("click >>>");
		Do("click LEVEL " + level);
		Until(() => GameManager.canDestroy, 10);
	}

	/// <summary>Clicks the world point through the main camera.</summary>
	public static void Click(Vector3 world) { Do("click " + world.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + world.y.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
}
