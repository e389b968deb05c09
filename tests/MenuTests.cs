/*
 * Drives the menus through Play, which builds the scene, runs typed commands such as a click on a
 * label, key escape or wait, and reads the screen back as named groups of texts. Each test begins
 * with Play.Start, and tests that need settings to survive a restart pass the same prefs file to a
 * second Start. Asserts compare a group's texts in order, so fixed indexes such as [6] or [9] pick
 * set rows of the settings screen.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The menus, from the example's scene, by clicks on the texts shown.</summary>
public class MenuTests
{
	[Fact]
	public void TheSceneStartsOnTheMainMenu()
	{
		// Only the first six menu texts are compared; no errors may be logged while the scene
		// starts.
		Play.Start();
		Assert.Equal(new[] { "START GAME", "NEWS", "TUTORIAL", "SETTINGS", "CREDITS", "QUIT" }, Play.Shown("menu").Take(6));
		Assert.Equal(new[] { "TITLE" }, Play.Shown("title"));
		Assert.Equal(0, EngineHost.Errors);
	}

	[Fact]
	public void MainMenuRoutes()
	{
		// Every submenu's BACK returns to the main menu, the credits group is gone after leaving,
		// and QUIT only asks; the quit request is raised only after YES.
		Play.Start();
		Play.Do("click START GAME");
		Assert.Equal("ARCADE", Play.Shown("menu")[0]);
		Play.Do("click BACK", "click CREDITS");
		Assert.Contains("CreatedBy", Play.Shown("credits"));
		Assert.Equal("BACK", Play.Shown("menu")[0]);
		Play.Do("click BACK");
		Assert.Empty(Play.Shown("credits"));
		Play.Do("click SETTINGS");
		Assert.Equal("SOUND:", Play.Shown("menu")[0]);
		Play.Do("click BACK", "click QUIT");
		Assert.Equal(new[] { "REALLY QUIT?", "YES", "NO" }, Play.Shown("menu"));
		Play.Do("click NO");
		Assert.Equal("START GAME", Play.Shown("menu")[0]);
		Play.Do("click TUTORIAL");
		Assert.Equal("CONTINUE", Play.Shown("help button")[0]);
		Assert.False(EngineHost.QuitRequested);

		// A new start returns to the main menu before the confirmed quit is tried.
		Play.Start();
		Play.Do("click QUIT", "click YES");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void AClickOnAnInertLabelDoesNothingAndIsSilent()
	{
		Play.Start();
		// Sounds from start-up are drained first so that the final check sees only what the clicks
		// produced; START GAME's own click sound is drained again before the inert labels are
		// clicked.
		EngineHost.TakeSounds();
		Play.Do("click NEWS");
		Assert.Equal(new[] { "START GAME", "NEWS", "TUTORIAL", "SETTINGS", "CREDITS", "QUIT" }, Play.Shown("menu").Take(6));
		Play.Do("click START GAME");
		EngineHost.TakeSounds();
		Play.Do("click COMING SOON", "click COLLECT POINTS TO GET TO THE NEXT LEVEL!");
		Assert.Equal("ARCADE", Play.Shown("menu")[0]);
		Assert.Empty(EngineHost.TakeSounds());
	}

	[Fact]
	public void SettingsMoveTheLevelsBy5PercentWithin0To100AndAreReadBackOnTheNextStart()
	{
		// A new temporary prefs file per run keeps other runs' settings out; the finally block
		// deletes it.
		string prefs = Path.Combine(Path.GetTempPath(), "settings-" + System.Guid.NewGuid() + ".txt");
		try {
			Play.Start(prefs);
			// One + puts SOUND at 100%, and two presses on the second minus, the music row's, take
			// MUSIC from 40% to 30%.
			Play.Do("click SETTINGS", "click +", "click - #2", "click - #2");
			Assert.Equal(new[] { "SOUND:", "-", "100%", "+", "MUSIC:", "-", "30%", "+", "BACKGROUND:", "VIVID", "BACK" }, Play.Shown("menu").Take(11));
			// Seven more presses would take music to -5%, but the value stops at 0%.
			for (int i = 0; i < 7; i++) Play.Do("click - #2");
			Assert.Equal("0%", Play.Shown("menu")[6]);
			// One step down from 100% gives 95%, and the listener volume follows as 0.95.
			Play.Do("click + #2", "click -");
			Assert.Equal(0.95f, AudioListener.volume, 3);

			Camera back = Play.Find("Background Camera").GetComponent<Camera>();
			float vivid = HSBColor.FromColor(back.backgroundColor).b;
			// The background setting cycles VIVID, DARK, NONE and back to VIVID: DARK halves the
			// camera colour's brightness with particles still on, NONE turns off the background
			// and halo particle emission.
			Play.Do("click VIVID");
			Assert.Equal("DARK", Play.Shown("menu")[9]);
			Assert.Equal(vivid / 2, HSBColor.FromColor(back.backgroundColor).b, 3);
			Assert.True(back.GetComponent<ParticleSystem>().enableEmission);
			Play.Do("click DARK");
			Assert.Equal("NONE", Play.Shown("menu")[9]);
			Assert.False(back.GetComponent<ParticleSystem>().enableEmission);
			Assert.False(Play.Find("LargeHalo").GetComponent<ParticleSystem>().enableEmission);

			// Restarting on the same prefs file shows the saved 95%, 5% and NONE.
			Play.Start(prefs);
			Play.Do("click SETTINGS");
			Assert.Equal(new[] { "95%", "5%", "NONE" }, new[] { Play.Shown("menu")[2], Play.Shown("menu")[6], Play.Shown("menu")[9] });
			Play.Do("click NONE");
			Assert.Equal("VIVID", Play.Shown("menu")[9]);
		} finally {
			File.Delete(prefs);
		}
	}

	[Fact]
	public void GameModesAndTheArcadeStartScreenOfferTheLevelReached()
	{
		Play.Start();
		Play.Do("click START GAME");
		Assert.Equal(new[] { "ARCADE", "COLLECT POINTS TO GET TO THE NEXT LEVEL!", "TIME ATTACK", "HOW MUCH POINTS YOU GET IN 5 MINUTES?", "CLEAN UP", "COMING SOON", "PUZZLE", "COMING SOON", "BACK" },
			Play.Shown("menu").Take(9));
		// CLEAN UP and PUZZLE do nothing, so the mode list stays.
		Play.Do("click CLEAN UP", "click PUZZLE");
		Assert.Equal("ARCADE", Play.Shown("menu")[0]);
		Play.Do("click TIME ATTACK");
		// Time attack opens a level list where each entry shows its record, zero here.
		Assert.Equal("LEVEL 1        0", Play.Shown("menu")[0]);
		Play.Do("click BACK", "click ARCADE");
		Assert.Equal(new[] { "NEW GAME", "START LEVEL 1", "CONTINUE", "YOU HAVEN'T PLAYED ANY LEVEL YET", "LEVEL SELECT", "START WITH ANY LEVEL", "BACK" },
			Play.Shown("menu").Take(7));
		// With no level played, CONTINUE is inert.
		Play.Do("click CONTINUE");
		Assert.Equal("NEW GAME", Play.Shown("menu")[0]);
		Play.Do("click BACK");
		Assert.Equal("ARCADE", Play.Shown("menu")[0]);

		// Playing level 3 and ending it from the pause menu stores it as the last level, so
		// CONTINUE then starts level 3 with its name and 7500 target in the HUD.
		Play.Do("click ARCADE", "click LEVEL SELECT", "click LEVEL 3");
		Assert.True(Play.Until(() => GameManager.canInteract, 10));
		Play.Do("key escape", "click END GAME", "click YES");
		Assert.Equal("CONTINUE WITH LEVEL 3", Play.Shown("menu")[3]);
		Play.Do("click CONTINUE");
		Assert.Equal(new[] { "BIG ONES", "LEVEL 3", "REACH 7500" }, Play.Shown("hud"));
	}

	[Fact]
	public void LevelSelectShowsPagesOfFiveKeptPerModeWithTheTimeAttackRecords()
	{
		Play.Start();
		// The record is stored under 6 and shows on LEVEL 7, so this index counts from zero.
		Progress.SetTimeAttackHighscore(6, 4321);
		Play.Do("click START GAME", "click ARCADE", "click LEVEL SELECT");
		Assert.Equal(new[] { "LEVEL 1", "PLAIN & SIMPLE", "LEVEL 2", "STARS", "LEVEL 3", "BIG ONES", "LEVEL 4", "STRAIGHT LINE", "LEVEL 5", "CORNERS", "<<<", "BACK", ">>>" },
			Play.Shown("menu"));
		// <<< on the first page and >>> on the second stay put, and leaving and reopening the
		// arcade list returns to the page last shown.
		Play.Do("click <<<");
		Assert.Equal("LEVEL 1", Play.Shown("menu")[0]);
		Play.Do("click >>>");
		Assert.Equal(new[] { "LEVEL 6", "CAN'T TOUCH ME", "LEVEL 7", "PYRAMID", "LEVEL 8", "CROSS-BOOM!", "LEVEL 9", "PERPENDICULAR", "LEVEL 10", "CLOGGED" },
			Play.Shown("menu").Take(10));
		Play.Do("click >>>");
		Assert.Equal("LEVEL 6", Play.Shown("menu")[0]);
		Play.Do("click BACK", "click LEVEL SELECT");
		Assert.Equal("LEVEL 6", Play.Shown("menu")[0]);

		// Time attack keeps its own page, still on the first one, and shows each level with its
		// record.
		Play.Do("click BACK", "click BACK", "click TIME ATTACK");
		Assert.Equal("LEVEL 1        0", Play.Shown("menu")[0]);
		Play.Do("click >>>");
		Assert.Equal("LEVEL 7     4321", Play.Shown("menu")[2]);
		Play.Do("click LEVEL 7 4321");
		Assert.Equal(new[] { "PYRAMID", "LEVEL 7", "TIME ATTACK!" }, Play.Shown("hud"));
	}

	[Fact]
	public void PauseDimsTheBoardAndOffersResumeOrEnd()
	{
		Play.Start();
		// Escape pressed before GameManager.canInteract is set opens no menu; the test then waits
		// for play to start.
		Play.Do("click START GAME", "click ARCADE", "click NEW GAME", "key escape");
		Assert.Empty(Play.Shown("menu"));
		Assert.True(Play.Until(() => GameManager.canInteract, 10));
		// While paused the board is dimmed and no laser beam is drawn; after RESUME and a second
		// of play, beams and the laser power-up are shown again.
		Play.Do("wait 1", "key escape");
		Assert.Contains("board dimmed", Play.Screen);
		Assert.Equal(new[] { "PAUSED", "RESUME", "END GAME" }, Play.Shown("menu"));
		Assert.DoesNotContain("beam ", Play.Screen);
		Play.Do("click RESUME", "wait 1");
		string screen = Play.Screen;
		Assert.Contains("laserPowerUp", screen);
		Assert.Contains("beam ", screen);
		Assert.DoesNotContain("board dimmed", screen);

		// The suspend command opens the same pause menu as escape.
		Play.Do("suspend");
		Assert.Equal(new[] { "PAUSED", "RESUME", "END GAME" }, Play.Shown("menu"));
		// END GAME asks first; NO returns to the pause menu, while YES ends play, shows the arcade
		// start screen and clears canInteract.
		Play.Do("click END GAME");
		Assert.Equal(new[] { "REALLY END?", "YES", "NO" }, Play.Shown("menu"));
		Play.Do("click NO");
		Assert.Equal(new[] { "PAUSED", "RESUME", "END GAME" }, Play.Shown("menu"));
		Play.Do("click END GAME", "click YES");
		Assert.Equal("NEW GAME", Play.Shown("menu")[0]);
		Assert.False(GameManager.canInteract);
	}
}
