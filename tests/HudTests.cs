/*
 * Checks the camera rig and the HUD pieces of the loaded scene. Each test finds objects by name
 * and drives them through their public calls, the simulated mouse and GameManager fields. It then
 * reads transforms, camera rects and sprite colours after set spans of simulated time. Part walks
 * a child path from a named root, and Play.Shown reads the texts currently shown in a named group.
 * Several tests check a value both partway through an eased change and after it has settled.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The camera and the HUD, through the example's scene.</summary>
public class HudTests
{
	private static Transform Part(string root, params string[] path)
	{
		Transform t = Play.Find(root).transform;
		// Each name is looked up under the previous child, so the path must follow the hierarchy
		// exactly.
		foreach (string name in path) t = t.Find(name);
		return t;
	}

	[Fact]
	public void TheCameraEasesItsViewsShakesAndTheBackgroundTurnsWithIt()
	{
		Play.Start();
		Camera main = Scene.mainCamera;
		MainCamera views = main.GetComponent<MainCamera>();
		EngineHost.Run(1);
		// After one second the main and menu cameras are 0.8 of the screen high, and the HUD bar
		// camera starts at 0.8.
		Assert.Equal(0.8f, main.rect.height, 4);
		Assert.Equal(0.8f, Scene.menuCamera.rect.height, 4);
		Assert.Equal(0.8f, Play.Find("HUD Bar Camera").GetComponent<Camera>().rect.y, 4);
		views.SetSize(4);
		views.SetBottom(2);
		views.SetCenter(3);
		views.SetBarRatio(0.1f);
		EngineHost.Run(0.25f);
		// A quarter second in, the size is still partway toward 4. After 1.75 seconds in all,
		// position and size have settled.
		Assert.InRange(main.orthographicSize, 4.1f, 7.9f);
		EngineHost.Run(1.5f);
		Assert.Equal(new Vector3(3, 5.5f, -10), main.transform.position);
		Assert.Equal(4, main.orthographicSize);
		// A bar ratio of 0.1 gives the bar camera a height of 0.1 and the text overlay the
		// remaining 0.9.
		Assert.Equal(0.9f, Play.Find("Text Overlay Camera").GetComponent<Camera>().rect.height, 4);
		Assert.Equal(0.1f, Play.Find("HUD Bar Camera").GetComponent<Camera>().rect.height, 4);
		// The background camera's angles are expected to match the main camera's position: the x
		// angle 5.5 from its y, and the y angle 3 from its x.
		Assert.Equal(new Vector3(5.5f, 3, 350), Play.Find("Background Camera").transform.eulerAngles);

		// A shake of 2 moves the camera off 5.5 for the next two frames, staying within 4 to 7. On
		// the third frame it is back at 5.5.
		GameManager.externalShake = 2;
		EngineHost.Step();
		EngineHost.Step();
		Assert.NotEqual(5.5f, main.transform.position.y);
		Assert.InRange(main.transform.position.y, 4, 7);
		EngineHost.Step();
		Assert.Equal(5.5f, main.transform.position.y);
	}

	[Fact]
	public void TheBlackBarsCloseInAsThePowerRunsOut()
	{
		Play.Start();
		Play.EmptyLevel(1);
		Transform left = Play.Find("Bars").transform.Find("LeftBar");
		// The stub's ViewportToWorldPoint spans 2 × orthographicSize × aspect between viewport x 0
		// and 1. So half is half the view width times 1.4.
		float half = (Scene.mainCamera.ViewportToWorldPoint(Vector3.one).x - Scene.mainCamera.ViewportToWorldPoint(Vector3.zero).x) / 2 * 1.4f;
		Assert.Equal(half + 2, left.position.x, 1);
		// With loseProgress at 0.75, one second later BlackBars.progress is 0.24. The left bar
		// then sits at progress × half + 2, and the right bar mirrors it.
		Play.Game.loseProgress = 0.75f;
		EngineHost.Run(1);
		Assert.Equal(0.24f, BlackBars.progress, 2);
		Assert.Equal(BlackBars.progress * half + 2, left.position.x, 1);
		Assert.Equal(-left.position.x, Play.Find("Bars").transform.Find("RightBar").position.x, 3);
	}

	[Fact]
	public void TheCrosshairFollowsThePointerItsCentreShowsThePressAndItFadesOnADepthSwitch()
	{
		Play.Start();
		Camera camera = Play.Find("Cursor").GetComponent<Camera>();
		PackedSprite solid = Part("CursorCenter", "SpinnerInner", "Solid").GetComponent<PackedSprite>();
		PackedSprite glow = Part("Cursor", "Horizontal", "ColorGlow").GetComponent<PackedSprite>();
		float vertical = Part("Cursor", "Vertical").position.y;
		// The pointer sits at (960, 300) with the button held. The cursor lines follow its world
		// point through the Cursor camera, while the vertical line keeps its height.
		EngineHost.SetMouse(new Vector2(960, 300));
		EngineHost.SetMouseButton(true);
		EngineHost.Step();
		Vector3 point = camera.ScreenToWorldPoint(new Vector3(960, 300, 0));
		Assert.Equal(point.y, Part("Cursor", "Horizontal").position.y, 4);
		Assert.Equal(point.x, Part("Cursor", "Vertical").position.x, 4);
		Assert.Equal(vertical, Part("Cursor", "Vertical").position.y);
		Vector3 center = Play.Find("Cursor Center Camera").GetComponent<Camera>().ScreenToWorldPoint(new Vector3(960, 300, 0));
		Assert.Equal((Vector2)center, (Vector2)Play.Find("CursorCenter").transform.position);
		Assert.Equal(Color.white, solid.Color);
		// After release the centre stays white for 0.1 seconds and turns black by 0.2.
		EngineHost.SetMouseButton(false);
		EngineHost.Run(0.1f);
		Assert.Equal(Color.white, solid.Color);
		EngineHost.Run(0.1f);
		Assert.Equal(Color.black, solid.Color);

		Assert.Equal(1, glow.Color.a);
		// Switching depth fades the glow partway and sets the cursor camera's depth to -1 by 0.25
		// seconds. Full alpha is back by 0.55 seconds.
		Cursor.SwitchDepth(true);
		EngineHost.Run(0.1f);
		Assert.InRange(glow.Color.a, 0.01f, 0.99f);
		EngineHost.Run(0.15f);
		Assert.Equal(-1, camera.depth);
		EngineHost.Run(0.3f);
		Assert.Equal(1, glow.Color.a);
	}

	[Fact]
	public void TheGlassFillsWithTheScoreCounterAndFlashesWhenTheComboIsCounted()
	{
		Play.Start();
		Play.EmptyLevel(1);
		Transform glass = Play.Find("HUD_GlassProgress").transform;
		GameObject glow = EngineHost.SceneObjects.FirstOrDefault(g => g.name == "HUD_GlassGlow");
		// The glow object does not exist before the first flash.
		Assert.Null(glow);
		Assert.Equal(0, glass.localScale.x);
		Play.Game.blockgen.InstantiateBlock(BlockShapes.Decode("1,8,False,1,1,1,1,1,1,1,1").shape, 10);
		Assert.True(Play.Until(() => Play.Game.score + Play.Game.currentComboScore > 0, 8));
		EngineHost.Run(2);
		float filling = glass.localScale.x;
		EngineHost.Run(0.5f);
		// Over 0.5 seconds the glass is expected to grow by 1280 / (720 × 0.1) × 2 × 0.125 ≈ 4.44,
		// to one decimal.
		Assert.Equal(1280f / (720 * 0.1f) * 2 * 0.125f, glass.localScale.x - filling, 1);
		Assert.True(Play.Until(() => Play.Game.score > 0, 5));
		EngineHost.Step();
		// Once the combo reaches the score, the glass empties and the glow flashes near full
		// alpha, then hides within 0.6 seconds.
		Assert.Equal(0, glass.localScale.x);
		PackedSprite flash = Play.Find("HUD_GlassGlow").GetComponent<PackedSprite>();
		Assert.InRange(flash.Color.a, 0.9f, 1);
		Assert.True(Play.Until(() => !flash.gameObject.activeInHierarchy, 0.6f));
	}

	[Fact]
	public void TextsFadeInAndOutAndHoverTextsRemoveThemselves()
	{
		Play.Start();
		BeamText title = Scene.title.GetComponent<BeamText>();
		// FadeOut clears Shown at once, but the text stays on screen until its fade ends, within
		// 0.3 seconds. FadeIn shows it immediately.
		title.FadeOut(20);
		Assert.False(title.Shown);
		Assert.Equal(new[] { "TITLE" }, Play.Shown("title"));
		EngineHost.Run(0.3f);
		Assert.Empty(Play.Shown("title"));
		title.FadeIn(20);
		Assert.Equal(new[] { "TITLE" }, Play.Shown("title"));

		Transform shadow = Play.Find("TextHUD").transform.Find("Shadow");
		Assert.False(shadow.gameObject.activeInHierarchy);
		Play.Do("click START GAME", "click ARCADE", "click NEW GAME");
		// The text shadow stays inactive in the menu and appears at alpha 0.6 once a game starts.
		Assert.Equal(0.6f, shadow.GetComponent<PackedSprite>().Color.a, 3);

		TemporaryHoverText hover = ((GameObject)Object.Instantiate(Play.Game.temporaryHoverText_prefab)).GetComponent<TemporaryHoverText>();
		hover.Show(new Vector2(1, 2), "HELLO", Color.green, 40, 1);
		Assert.Equal(new[] { "HELLO" }, Play.Shown("hover"));
		// Shown at (1, 2), the hover text sits at z -5. It is still there after 1.3 seconds and
		// destroyed by 1.6, which the == null check detects through Unity's object equality.
		Assert.Equal(new Vector3(1, 2, -5), hover.transform.position);
		EngineHost.Run(1.3f);
		Assert.Equal(new[] { "HELLO" }, Play.Shown("hover"));
		EngineHost.Run(0.3f);
		Assert.True(hover == null);
	}

	[Fact]
	public void TheHelpShowsUpdatesAndHidesItsMessageAndTheArrowEasesAndBobs()
	{
		Play.Start();
		Transform background = Part("HelpHUD", "Background");
		HelpHUD.ShowMessage("FIRST", "GO ON", "ID", Color.white);
		// The button label appears at once; the message text appears only after the background has
		// scaled to 1 and a further wait.
		Assert.Equal(new[] { "GO ON" }, Play.Shown("help button"));
		Assert.Empty(Play.Shown("help"));
		EngineHost.Run(0.3f);
		Assert.Equal(1, background.localScale.y);
		EngineHost.Run(0.3f);
		Assert.Equal(new[] { "FIRST" }, Play.Shown("help"));
		HelpHUD.ShowMessage("SECOND", string.Empty, "ID", Color.white);
		// A message sent while the text is still changing is ignored, so after 0.7 seconds SECOND
		// shows, not the third message.
		HelpHUD.ShowMessage("IGNORED WHILE UPDATING", string.Empty, "ID", Color.white);
		EngineHost.Run(0.1f);
		Assert.Equal(new[] { "FIRST" }, Play.Shown("help"));
		EngineHost.Run(0.6f);
		Assert.Equal(new[] { "SECOND" }, Play.Shown("help"));
		Assert.Empty(Play.Shown("help button"));
		HelpHUD.HideMessage();
		EngineHost.Run(0.6f);
		Assert.Empty(Play.Shown("help"));
		Assert.Equal(0, background.localScale.y);

		// The arrow eases in x from 0 toward 4, then bobs in y around 2 by roughly 0.2 to 0.3.
		// AnimTo with true removes it within 1.1 seconds.
		Arrow arrow = HelpHUD.CreateArrow(new Vector2(0, 10), new Vector2(4, 2));
		EngineHost.Step();
		Assert.InRange(arrow.transform.position.x, 0, 0.5f);
		EngineHost.Run(0.5f);
		Assert.InRange(arrow.transform.position.x, 1, 3.9f);
		float[] heights = Enumerable.Range(0, 60).Select(i => { EngineHost.Step(); return arrow.transform.position.y; }).ToArray();
		Assert.Equal(4, arrow.transform.position.x, 2);
		Assert.InRange(heights.Skip(40).Min(), 1.69f, 1.9f);
		Assert.InRange(heights.Skip(40).Max(), 2.1f, 2.31f);
		arrow.AnimTo(new Vector2(4, -10), true);
		EngineHost.Run(1.1f);
		Assert.True(arrow == null);
	}

	[Fact]
	public void AHoveredBlockIsOutlinedOnItsOpenSides()
	{
		Play.Start();
		Play.EmptyLevel(1);
		BlockElement block = Play.Game.blockgen.InstantiateBlock(BlockShapes.Decode("2,1,False,11").shape, 3);
		Play.Until(() => !block.IsMoving(), 3);
		CubeElement left = block.GetElement(0, 0);
		EngineHost.SetMouse(Scene.mainCamera.WorldToScreenPoint(left.transform.position));
		EngineHost.Step();
		Transform lines = left.transform.Find("Highlight");
		// Of two cubes side by side, the left one shows its left, top and bottom lines but not the
		// right, where its neighbour is. The neighbour shows its own right line.
		Assert.Equal(new[] { true, false, true, true }, new[] { "LineLeft", "LineRight", "LineUp", "LineDown" }.Select(n => lines.Find(n).gameObject.activeInHierarchy));
		Assert.True(block.GetElement(1, 0).transform.Find("Highlight").Find("LineRight").gameObject.activeInHierarchy);
		EngineHost.SetMouse(Vector2.zero);
		// Two frames after the pointer leaves, the outline is gone.
		EngineHost.Step();
		EngineHost.Step();
		Assert.False(lines.Find("LineLeft").gameObject.activeInHierarchy);
	}
}
