// The engine's part of loading the game: the scene objects and prefab templates that the scripts look up by
// name or take in their public fields, built in code. Art and sound are blank placeholders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the cameras and texts that Commands reads once the scene is built.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Each number is a GameObject layer used in the culling masks below. Each camera only renders,
	/// and only picks clicks on, the layers in its mask.
	/// </summary>
	public const int CubeLayer = 8, MenuLayer = 9, CursorLayer = 10, HudLayer = 11;

	public static Camera mainCamera, menuCamera;
	public static GameObject title, score, dimFront, managers;

	/// <summary>Builds the scene and wakes it the way a loaded scene wakes: every Awake before any Start.</summary>
	public static void Build()
	{
		// Each root goes into this list in creation order. Roots are built inactive, so no Awake
		// runs until the last line of Build, after every field has been wired.
		List<GameObject> wake = new List<GameObject>();

		// Cameras first: the others read them in their Awake.
		GameObject main = Root("Main Camera", wake);
		main.tag = "MainCamera";
		// The main camera sees every layer except menu, cursor and HUD.
		mainCamera = AddCamera(main, -3, ~(1 << MenuLayer | 1 << CursorLayer | 1 << HudLayer));
		mainCamera.orthographicSize = 8;
		// The main and menu cameras share a position and an orthographic size, so a world point
		// maps to the same screen point through either one.
		main.transform.position = new Vector3(0, 7.5f, -10);
		GameObject bar = Root("HUD Bar Camera", wake), overlay = Root("Text Overlay Camera", wake), back = Root("Background Camera", wake);
		GameObject menu = Root("Menu Camera", wake);
		// The HUD bar camera renders only the HUD layer, at a size of 1.
		AddCamera(bar, 1, 1 << HudLayer).orthographicSize = 1;
		AddCamera(overlay, 2, 1 << HudLayer);
		// A culling mask of 0 renders no layer at all.
		AddCamera(back, -10, 0);
		back.AddComponent<BackgroundCamera>();
		back.AddComponent<ParticleSystem>();
		// At depth 10 the menu camera is tried before the main camera when EngineHost picks the
		// collider under the mouse, so menu colliders take clicks ahead of the board.
		menuCamera = AddCamera(menu, 10, 1 << MenuLayer);
		menuCamera.orthographicSize = 8;
		menu.transform.position = new Vector3(0, 7.5f, -10);
		MainCamera mc = main.AddComponent<MainCamera>();
		mc.HUDbarCamera = bar.transform;
		mc.MenuCamera = menu.transform;
		mc.TextOverlayCamera = overlay.transform;
		BlackBars bars = main.AddComponent<BlackBars>();
		// The right bar is placed under the left bar's parent, the same Bars root.
		bars.leftBar = Sprite("LeftBar", Root("Bars", wake).transform).transform;
		bars.rightBar = Sprite("RightBar", bars.leftBar.parent).transform;

		// CursorCenter is on the cursor layer, and its spinner children take that layer from Node.
		GameObject center = Root("CursorCenter", wake, CursorLayer), centerCam = Root("Cursor Center Camera", wake);
		AddCamera(centerCam, 20, 1 << CursorLayer);
		foreach (string spinner in new[] { "SpinnerInner", "SpinnerOuter" }) {
			Transform t = Node(spinner, center.transform).transform;
			Sprite("Glow", t);
			Sprite("Solid", t);
		}
		GameObject cursorObj = Root("Cursor", wake, CursorLayer);
		AddCamera(cursorObj, -5, 1 << CursorLayer);
		foreach (string line in new[] { "Horizontal", "Vertical" }) {
			Transform t = Node(line, cursorObj.transform).transform;
			Sprite("ColorGlow", t);
			Sprite("WhiteGlow", t);
		}
		Cursor cursor = cursorObj.AddComponent<Cursor>();
		cursor.centerPos = center.transform;
		cursor.centerCursorCam = centerCam.GetComponent<Camera>();

		// The beam texts, read by the others in their Awake.
		title = Root("BarTitle", wake, HudLayer);
		// Texts adds the Text0 and Text1 copies and the BeamText, with "TITLE" as the starting
		// text.
		Texts(title, "TITLE");
		score = Root("Score", wake, HudLayer);
		Texts(score, "");
		score.transform.position = new Vector3(-12, 0.5f, 0);

		GameObject hud = Root("TextHUD", wake, HudLayer);
		hud.transform.position = new Vector3(0, 9, -5);
		// Going down in steps of 2 from y = 2 puts the upper, main and lower lines at local y 2, 0
		// and -2 under the HUD at (0, 9, -5).
		float y = 2;
		foreach (string line in new[] { "UpperText", "MainText", "LowerText" }) {
			Texts(Node(line, hud.transform), "").transform.localPosition = new Vector3(0, y, 0);
			y -= 2;
		}
		// Black at alpha 0.6.
		Sprite("Shadow", hud.transform).color = new Color(0, 0, 0, 0.6f);
		hud.AddComponent<TextHUD>();

		// The prefabs.
		GameObject menuItem = Prefab("MenuItem", MenuLayer);
		Texts(menuItem, "");
		// The collider starts with zero width, and Commands.Do only clicks items whose width is
		// above zero.
		menuItem.AddComponent<BoxCollider>().size = new Vector3(0, 1.6f, 1);
		menuItem.AddComponent<MenuOption>();

		GameObject hoverText = Prefab("TemporaryHoverText");
		Texts(Node("BeamText", hoverText.transform), "");
		hoverText.AddComponent<TemporaryHoverText>();

		GameObject hiss = Prefab("Hiss");
		hiss.AddComponent<ParticleSystem>();
		// The hiss is given a one-second timeout.
		hiss.AddComponent<DestroyTimeout>().seconds = 1;

		GameObject star = Prefab("Star");
		star.AddComponent<ParticleSystem>();
		star.AddComponent<SphereCollider>();
		star.AddComponent<MeshRenderer>();
		AudioSource starSound = star.AddComponent<AudioSource>();
		starSound.clip = Clip("starDestroy");
		// Set to false so that the star's sound plays only when its script calls Play; the
		// AudioSource default is true.
		starSound.playOnAwake = false;
		Star starScript = star.AddComponent<Star>();
		starScript.temporaryHoverText_prefab = hoverText;
		starScript.destroySound = starSound;

		GameObject cross = Prefab("CrossExplosion");
		Sprite("BeamHorizontal", cross.transform);
		Sprite("BeamVertical", cross.transform);
		cross.AddComponent<CrossExplosion>().temporaryHoverText_prefab = hoverText;

		GameObject block = Prefab("Block");
		BlockElement blockScript = block.AddComponent<BlockElement>();
		blockScript.temporaryHoverText_prefab = hoverText;
		blockScript.hiss_prefab = hiss;
		blockScript.hit0_audio = Clip("hit0");
		blockScript.hit1_audio = Clip("hit1");
		block.AddComponent<PoolObject>();
		// The rigidbody is kinematic.
		block.AddComponent<Rigidbody>().isKinematic = true;

		GameObject cube = Prefab("Cube", CubeLayer);
		cube.tag = "Cube";
		// Commands.Board reads the Glow part to mark a burning cube.
		foreach (string part in new[] { "PrerenderSpriteLook", "CenterGlow", "Glow", "OverLay", "OverLayGlow" }) Sprite(part, cube.transform);
		GameObject highlight = Node("Highlight", cube.transform);
		foreach (string line in new[] { "LineLeft", "LineRight", "LineUp", "LineDown" }) Sprite(line, highlight.transform);
		highlight.AddComponent<Highlight>();
		// The cube's box collider is a trigger.
		cube.AddComponent<BoxCollider>().isTrigger = true;
		CubeElement cubeScript = cube.AddComponent<CubeElement>();
		cubeScript.star_prefab = star;
		cubeScript.crossExplosion_prefab = cross;
		cube.AddComponent<PoolObject>();

		GameObject flare = Prefab("Flare");
		Glows(flare).AddComponent<LaserColor>();
		// Layer 2 is left out of EngineHost's mouse raycasts, so beams never catch a click; the
		// detector below is on the same layer.
		GameObject beam = Prefab("Beam", 2);
		Glows(beam).AddComponent<LaserColor>();
		beam.AddComponent<LaserCollider>();
		beam.AddComponent<BoxCollider>().isTrigger = true;
		GameObject laserDraw = Prefab("LaserDraw");
		LaserDraw draw = laserDraw.AddComponent<LaserDraw>();
		draw.flare_prefab = flare;
		draw.laserbeam_prefab = beam;
		draw.zpos = -0.5f;
		GameObject travelFlare = Prefab("TravelFlare");
		travelFlare.AddComponent<TravelFlare>().flare = flare;
		travelFlare.AddComponent<PoolObject>();
		GameObject laser = Prefab("Laser");
		Laser laserScript = laser.AddComponent<Laser>();
		laserScript.laserdraw_prefab = laserDraw;
		laserScript.travelflare_prefab = travelFlare;
		laserScript.hiss_prefab = hiss;
		laser.AddComponent<PoolObject>();

		// These prefabs, together with the two explosions added below, go to the ObjectPool
		// further down.
		List<GameObject> pooled = new List<GameObject> { block, cube, laser, travelFlare };
		foreach (string name in new[] { "GlassExplosion", "SparkExplosion" }) {
			GameObject explosion = Prefab(name);
			explosion.AddComponent<ParticleSystem>();
			explosion.AddComponent<PoolParticle>();
			explosion.AddComponent<PoolObject>();
			DestroyTimeout timeout = explosion.AddComponent<DestroyTimeout>();
			timeout.seconds = 1;
			// onlyReclaim is set on both explosion timeouts.
			timeout.onlyReclaim = true;
			pooled.Add(explosion);
		}

		GameObject detector = Prefab("CubeDetector", 2);
		// The detector's trigger is 0.9 by 0.9.
		detector.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 1);
		detector.GetComponent<BoxCollider>().isTrigger = true;
		detector.AddComponent<CubeDetector>();
		GameObject generator = Prefab("BlockGenerator");
		BlockGenerator gen = generator.AddComponent<BlockGenerator>();
		gen.blockElement_prefab = block;
		gen.cubeDetector_prefab = detector;

		GameObject floor = Prefab("Floor");
		floor.tag = "CubeFloor";
		floor.AddComponent<BoxCollider>();
		floor.AddComponent<Floor>();

		GameObject arrow = Prefab("Arrow");
		arrow.AddComponent<PackedSprite>();
		arrow.AddComponent<Arrow>();

		GameObject flyText = Prefab("FlyText");
		flyText.transform.position = new Vector3(0, 7.5f, 250);
		Text("TextNormal", flyText.transform, "");
		Text("TextOver", flyText.transform, "");
		flyText.AddComponent<FlyText>();
		LoopedMovement flight = flyText.AddComponent<LoopedMovement>();
		flight.zSpeed = -100;
		flight.minZ = -10;
		flight.maxZ = 300;

		// The HUD and the scene's helpers.
		GameObject help = Root("HelpHUD", wake, MenuLayer);
		help.transform.position = new Vector3(0, 12, -3);
		Node("Background", help.transform);
		Text("Text", help.transform, "");
		GameObject button = Node("Button", help.transform);
		button.transform.localPosition = new Vector3(0, -3, 0);
		button.transform.localScale = new Vector3(0.6f, 0.6f, 1);
		Texts(button, "");
		// The button starts with zero width, like the menu item prefab, and is made a MenuOption,
		// which Commands.Show groups as "help button".
		button.AddComponent<BoxCollider>().size = new Vector3(0, 1.6f, 1);
		button.AddComponent<MenuOption>();
		help.AddComponent<HelpHUD>().arrow_prefab = arrow;

		GameObject credits = Root("Credits", wake, MenuLayer);
		Sprite("Avatar", credits.transform);
		// The credit lines step down by 1.5 from y = 13, so the eight lines sit at 13, 11.5, and
		// so on down to 2.5. Each starts out showing its own node name.
		y = 13;
		foreach (string line in new[] { "CreatedBy", "Jalvaria", "SeltaDor", "Web", "Font", "FontDesc", "Music", "MusicDesc" }) {
			Texts(Node(line, credits.transform), line).transform.localPosition = new Vector3(-4, y, 0);
			y -= 1.5f;
		}
		// The short bio is a plain TextMesh rather than a beam text, which is why Commands.Show
		// picks it out by the name ShortBio.
		Text("ShortBio", credits.transform, "ShortBio");
		credits.AddComponent<Credits>();

		GameObject progress = Root("HUD_GlassProgress", wake, HudLayer);
		progress.AddComponent<PackedSprite>();
		// The glass progress bar reads the HUD bar camera.
		progress.AddComponent<HUD_GlassProgress>().hudCamera = bar.GetComponent<Camera>();
		GameObject glow = Root("HUD_GlassGlow", wake, HudLayer);
		glow.AddComponent<PackedSprite>();
		glow.AddComponent<HUD_GlassGlow>();
		Root("BgText", wake).AddComponent<BgText>().flyText_prefab = flyText;
		// The ads script writes through the title's BeamText.
		Root("Ads", wake).AddComponent<Ads>().mainText = title.GetComponent<BeamText>();
		GameObject glowBack = Root("GlowBack", wake), hudGlass = Root("HudGlass", wake, HudLayer), reflectFlare = Root("ReflectFlare", wake, HudLayer);
		// Commands.Show prints "board dimmed" while this object is active.
		dimFront = Root("DimFront", wake);
		foreach (GameObject s in new[] { glowBack, dimFront, hudGlass, reflectFlare }) s.AddComponent<PackedSprite>();
		GameObject halo = Root("LargeHalo", wake);
		halo.AddComponent<ParticleSystem>();
		Root("ObjectPool", wake).AddComponent<ObjectPool>().prefab = pooled.ToArray();
		AudioSource music = Root("Music", wake).AddComponent<AudioSource>();
		music.clip = Clip("music");
		// The music loops and keeps the default playOnAwake.
		music.loop = true;
		AudioSource complete = Root("LevelComplete", wake).AddComponent<AudioSource>();
		complete.clip = Clip("levelComplete");
		// The level-complete source does not play when it wakes.
		complete.playOnAwake = false;

		// The managers.
		managers = Root("GameManager", wake);
		GameManager gm = managers.AddComponent<GameManager>();
		gm.blockGenerator_prefab = generator;
		gm.floor_prefab = floor;
		gm.temporaryHoverText_prefab = hoverText;
		gm.scoreTextObj = score.transform;
		gm.mainCameraObj = main.transform;
		gm.textHUDObj = hud.transform;
		gm.backCameraObj = back.transform;
		gm.glowBackObj = glowBack.transform;
		gm.dimFrontObj = dimFront.transform;
		gm.hudGlassObj = hudGlass.transform;
		gm.reflectFlareObj = reflectFlare.transform;
		gm.largeHalo = halo.transform;
		LevelManager lm = managers.AddComponent<LevelManager>();
		lm.mainCameraObj = main.transform;
		lm.barMainTextObj = title.transform;
		lm.levelComplete = complete;
		MenuManager mm = managers.AddComponent<MenuManager>();
		mm.menuItem_prefab = menuItem;
		// The menu manager starts with an empty material list.
		mm.materials = new List<Material>();
		mm.barTextMainObj = title.transform;
		AudioManager am = managers.AddComponent<AudioManager>();
		am.sourceMUS = music;
		am.laserHum_clip = Clip("laserHum");
		am.scoreCount_clip = Clip("scoreCount");
		am.textHide_clip = Clip("textHide");
		am.laserPowerUp_clip = Clip("laserPowerUp");
		am.laserPowerDown_clip = Clip("laserPowerDown");
		am.menuClick_clip = Clip("menuClick");
		am.ticking_clip = Clip("ticking");
		am.ricochet_clip = Clip("ricochet");
		am.buzzer_clip = Clip("buzzer");
		managers.AddComponent<Tutorial>();

		// Roots are activated in list order. Activation sends Awake and OnEnable at once, while
		// Start is only queued and runs in the first Step, so every Awake comes before any Start.
		foreach (GameObject g in wake) g.SetActive(true);
	}

	/// <summary>A scene object, built inactive and woken later in the listed order.</summary>
	private static GameObject Root(string name, List<GameObject> wake, int layer = 0)
	{
		GameObject g = new GameObject(name);
		// Built inactive, so the components added later trigger no Awake. Children made by Node
		// stay active but are out of the hierarchy until this root is activated.
		g.SetActive(false);
		g.layer = layer;
		wake.Add(g);
		return g;
	}

	private static GameObject Prefab(string name, int layer = 0)
	{
		// EngineHost.Prefab marks the object as a template, which keeps it and everything under it
		// out of the scene.
		GameObject g = EngineHost.Prefab(name);
		g.layer = layer;
		return g;
	}

	private static GameObject Node(string name, Transform parent)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		// A child takes its parent's layer, so it is rendered by, and clicked through, the same
		// camera as its parent.
		g.layer = parent.gameObject.layer;
		return g;
	}

	private static Camera AddCamera(GameObject g, float depth, int cullingMask)
	{
		Camera c = g.AddComponent<Camera>();
		c.depth = depth;
		c.cullingMask = cullingMask;
		return c;
	}

	/// <summary>A blank sprite.</summary>
	private static PackedSprite Sprite(string name, Transform parent)
	{
		return Node(name, parent).AddComponent<PackedSprite>();
	}

	private static GameObject Text(string name, Transform parent, string text)
	{
		GameObject g = Node(name, parent);
		// Each text is a TextMesh with a MeshRenderer.
		g.AddComponent<TextMesh>().text = text;
		g.AddComponent<MeshRenderer>();
		return g;
	}

	/// <summary>A BeamText with its two text copies.</summary>
	private static GameObject Texts(GameObject g, string text)
	{
		// Both copies start with the same text; Commands reads Text0.
		Text("Text0", g.transform, text);
		Text("Text1", g.transform, text);
		g.AddComponent<BeamText>();
		return g;
	}

	private static GameObject Glows(GameObject g)
	{
		Sprite("ColorGlow", g.transform);
		Sprite("WhiteGlow", g.transform);
		return g;
	}

	/// <summary>A silent one-second clip.</summary>
	private static AudioClip Clip(string name)
	{
		// 44100 samples of mono at 44100 Hz makes one second. The clip is not streamed and has no
		// reader, so its data stays all zeros.
		return AudioClip.Create(name, 44100, 1, 44100, false, false);
	}
}
