// The player's side: typed commands become mouse clicks, keys and passing time, and `show` prints what is on
// screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Every command that acts on the game also advances the game clock, so the scene has settled
/// before the next command or `show` reads it.
/// </summary>
public static class Commands
{
	/// <summary>Screen, seed and prefs are set before any script runs; then the scene is built and started.</summary>
	public static void Start(int seed, string prefsFile)
	{
		// Reset clears the seed, the prefs and the time along with the scene, so it has to come
		// first; otherwise it would wipe the values set on the next lines.
		EngineHost.Reset();
		Screen.SetResolution(1280, 720, true);
		UnityEngine.Random.seed = seed;
		EngineHost.PrefsFile(prefsFile);
		Scene.Build();
		// Half a second is 30 frames of 1/60 s, enough for the queued Start methods and their
		// first coroutine steps to run before the first command is read.
		EngineHost.Run(0.5f);
	}

	/// <summary>Runs one command and returns what it prints.</summary>
	public static string Do(string line)
	{
		// Words are split on spaces with empty entries dropped, so a blank or all-space line gives
		// no words and returns an empty string, which Program does not print.
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return "";
		// rest is everything after the command word with its inner spacing kept, so "click  LEVEL
		// 1 #2" gives "LEVEL 1 #2".
		string rest = line.Trim().Substring(words[0].Length).Trim();
		float x, y;
		switch (words[0]) {
		case "show":
			return Show();
		case "click":
			// Two numbers are taken as a world point seen through the main camera, so "click 3 5"
			// clicks world (3, 5, 0); the invariant culture makes "0.5" parse the same on every
			// locale.
			if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				return Click(Scene.mainCamera, new Vector3(x, y, 0));
			// A trailing " #n" picks the nth match: "LEVEL 1 #2" leaves rest "LEVEL 1" and nth 2.
			// If the number does not parse, the suffix stays in the text and TryParse leaves nth
			// at 0, so Skip(-1) skips nothing.
			int nth = 1, hash = rest.LastIndexOf(" #");
			if (hash > 0 && int.TryParse(rest.Substring(hash + 2), out nth)) rest = rest.Substring(0, hash);
			// Texts are compared after collapsing spaces, and an item whose box collider still has
			// zero width (as the prefab is built) is left out. Matches are taken in reading order:
			// top row first, then left to right.
			MenuOption item = Items().Where(m => Collapse(TextOf(m.gameObject)) == Collapse(rest) && m.GetComponent<BoxCollider>().size.x > 0)
				.OrderByDescending(m => m.transform.position.y).ThenBy(m => m.transform.position.x).Skip(nth - 1).FirstOrDefault();
			// Reached both when nothing matches and when nth is larger than the number of matches.
			if (item == null) return "no item " + rest;
			// Menu items sit on the menu layer, which only the menu camera renders, so their world
			// position is mapped to the screen through that camera.
			return Click(Scene.menuCamera, item.transform.position);
		case "key":
			if (rest != "escape") return "unknown key " + rest;
			EngineHost.PressKey(KeyCode.Escape);
			// The key counts as pressed in the next frame, which is the first one run here.
			EngineHost.Run(0.5f);
			return "";
		case "wait":
			// The seconds are rounded up to whole frames, so "wait 1" runs 60 frames.
			EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture));
			return "";
		case "suspend":
			// The scripts get the pause, one frame, and then the resume, as when the app is sent
			// away and brought back.
			EngineHost.ApplicationPause(true);
			EngineHost.Step();
			EngineHost.ApplicationPause(false);
			EngineHost.Run(0.5f);
			return "";
		case "quit":
			// This sets QuitRequested, which ends the read loop in Program after this command.
			Application.Quit();
			return "";
		}
		return "unknown command " + words[0];
	}

	/// <summary>The mouse goes to the point through the camera, and the button is down for a frame.</summary>
	private static string Click(Camera camera, Vector3 world)
	{
		// The button is held for exactly one Step, so OnMouseDown is sent once (it only fires on
		// the press), and the half second afterwards lets the click's effects play out.
		EngineHost.SetMouse(camera.WorldToScreenPoint(world));
		EngineHost.SetMouseButton(true);
		EngineHost.Step();
		EngineHost.SetMouseButton(false);
		EngineHost.Run(0.5f);
		return "";
	}

	private static IEnumerable<MenuOption> Items()
	{
		// Only items with a visible, non-empty text are listed, so hidden menu entries cannot be
		// clicked.
		return EngineHost.SceneObjects.Select(g => g.GetComponent<MenuOption>()).Where(m => m != null && TextOf(m.gameObject) != null);
	}

	/// <summary>The visible text of a beam text or text object, or null.</summary>
	private static string TextOf(GameObject g)
	{
		// A beam text keeps its visible copy in Text0 and a fly text in TextNormal; if neither
		// child exists, the object's own TextMesh is read, as for the help text and the short bio.
		Transform t = g.transform.Find("Text0") ?? g.transform.Find("TextNormal");
		TextMesh text = (t ?? g.transform).GetComponent<TextMesh>();
		// An inactive or empty text gives null, which both Show and the click search treat as
		// absent.
		return text != null && text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text) ? text.text : null;
	}

	/// <summary>Runs of spaces count as one, so "LEVEL 1        0" is clicked as "LEVEL 1 0".</summary>
	private static string Collapse(string text)
	{
		return string.Join(" ", text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
	}

	private static T Owner<T>(GameObject g) where T : Component
	{
		// The search starts at the object itself and walks up to the root, returning the nearest
		// owner; it gives null when no object on the path has a T.
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.GetComponent<T>() != null) return t.GetComponent<T>();
		return null;
	}

	/// <summary>The screen as text: every visible text grouped by what it belongs to, the board, beams, stars, arrows, sounds.</summary>
	public static string Show()
	{
		SortedDictionary<string, List<KeyValuePair<Vector3, string>>> groups = new SortedDictionary<string, List<KeyValuePair<Vector3, string>>>();
		foreach (GameObject g in EngineHost.SceneObjects) {
			// Kept: beam texts, fly texts, and plain TextMeshes named Text or ShortBio. The Text0
			// and Text1 copies inside a beam text fail this test, so each beam text is printed
			// once.
			if (g.GetComponent<BeamText>() == null && g.GetComponent<FlyText>() == null && (g.GetComponent<TextMesh>() == null || g.name != "Text" && g.name != "ShortBio")) continue;
			string text = TextOf(g);
			if (text == null) continue;
			// The first rule that matches wins: title and score by identity, then by owner. A text
			// under the help HUD that is itself a MenuOption is its button, and anything unclaimed
			// is grouped under its own name.
			string group = g == Scene.title ? "title" : g == Scene.score ? "score"
				: Owner<HelpHUD>(g) != null ? (g.GetComponent<MenuOption>() != null ? "help button" : "help")
				: Owner<MenuOption>(g) != null ? "menu" : Owner<TextHUD>(g) != null ? "hud" : Owner<TemporaryHoverText>(g) != null ? "hover"
				: Owner<FlyText>(g) != null ? "combo word" : Owner<Credits>(g) != null ? "credits" : g.name;
			if (!groups.ContainsKey(group)) groups[group] = new List<KeyValuePair<Vector3, string>>();
			// Line breaks become " / " so that each group prints on one line.
			groups[group].Add(new KeyValuePair<Vector3, string>(g.transform.position, text.Replace("\n", " / ")));
		}
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, List<KeyValuePair<Vector3, string>>> group in groups)
			sb.AppendLine(group.Key + ": " + string.Join(" | ", group.Value.OrderByDescending(p => Math.Round(p.Key.y, 1)).ThenBy(p => p.Key.x).Select(p => p.Value)));
		if (Scene.dimFront.activeInHierarchy) sb.AppendLine("board dimmed");
		Board(sb);
		foreach (GameObject g in EngineHost.SceneObjects) {
			Laser laser = g.GetComponent<Laser>();
			// A laser is printed only while its length is above zero; the cast to Vector2 drops z.
			if (laser != null && laser.GetLength() > 0) sb.AppendLine("beam " + (Vector2)laser.GetStartPos() + " -> " + (Vector2)laser.GetEndPos());
			// A star counts only while its sphere collider is enabled.
			if (g.GetComponent<Star>() != null && g.GetComponent<SphereCollider>().enabled) sb.AppendLine("star " + (Vector2)g.transform.position);
			if (g.GetComponent<Arrow>() != null) sb.AppendLine("arrow " + (Vector2)g.transform.position);
		}
		// TakeSounds empties the list, so each show reports only the sounds played since the
		// previous show or Reset.
		List<PlayedSound> sounds = EngineHost.TakeSounds();
		if (sounds.Count > 0) sb.AppendLine("sounds: " + string.Join(", ", sounds.Select(s => s.clip + " " + s.pitch.ToString("F2", CultureInfo.InvariantCulture))));
		List<PlayedSound> loops = EngineHost.Loops();
		if (loops.Count > 0) sb.AppendLine("loops: " + string.Join(", ", loops.Select(s => s.clip + " " + s.pitch.ToString("F2", CultureInfo.InvariantCulture))));
		// TrimEnd drops the newline left by the last AppendLine.
		return sb.ToString().TrimEnd();
	}

	/// <summary>The cells of the resting and falling blocks: the type's digit, laser sources as arrows, burning cubes as *.</summary>
	private static void Board(StringBuilder sb)
	{
		Dictionary<KeyValuePair<int, int>, char> cells = new Dictionary<KeyValuePair<int, int>, char>();
		foreach (GameObject g in EngineHost.SceneObjects) {
			CubeElement cube = g.GetComponent<CubeElement>();
			// Only cubes that belong to a block are drawn.
			if (cube == null || cube.parentBlock == null) continue;
			Vector3 p = g.transform.position;
			Transform glow = g.transform.Find("Glow");
			// The block type is used as an index into this string, so type 3 is drawn as '>'.
			char c = "?1^>v<678"[(int)cube.blockType];
			// A burning cube shows '*' whatever its type. Scene builds a Glow child for every
			// cube, so Find does not come back empty here.
			if (glow.gameObject.activeInHierarchy) c = '*';
			// x is rounded half up by flooring x + 0.5, so 2.5 gives 3, while Math.Round rounds y
			// half to even, so 2.5 gives 2. When two cubes land in one cell, the later one wins.
			cells[new KeyValuePair<int, int>((int)Math.Floor(p.x + 0.5), (int)Math.Round(p.y))] = c;
		}
		// With no cubes there is no board section at all, not even its header.
		if (cells.Count == 0) return;
		int left = cells.Keys.Min(k => k.Key), right = cells.Keys.Max(k => k.Key);
		int top = cells.Keys.Max(k => k.Value), bottom = cells.Keys.Min(k => k.Value);
		sb.AppendLine("board x " + left + ".." + right + ":");
		// Rows run from the top y down, each prefixed with its y right-aligned in four places, and
		// empty cells show '.'. Cubes at (0,1) and (2,0) give the header "board x 0..2:" followed
		// by "   1 x.." and "   0 ..x".
		for (int row = top; row >= bottom; row--) {
			StringBuilder line = new StringBuilder(string.Format("{0,4} ", row));
			for (int col = left; col <= right; col++) {
				char c;
				line.Append(cells.TryGetValue(new KeyValuePair<int, int>(col, row), out c) ? c : '.');
			}
			sb.AppendLine(line.ToString());
		}
	}
}
