/*
 * Drives whole games through the Play helper. Each test starts the scene and either clicks menu
 * buttons by their labels or loads an empty level, then drops blocks of encoded shapes. It then
 * waits on conditions read from the rendered screen, the board text, named text groups and the
 * sounds heard. Waits go through Play.Until with a limit in seconds, and most are wrapped in
 * Assert.True so that a condition which never comes true fails the test. Where a test needs a
 * fixed total it forces the score with GameManager.UpdateScore, and time attack holds the
 * generator through BlockGenerator.temporarySuspend.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing levels and the tutorial from the example's scene.</summary>
public class GameplayTests
{
	/// <summary>Drops a block into the column of the running level's generator and lets it land.</summary>
	private static BlockElement Drop(string shape, int column)
	{
		// The result of the wait is ignored, so a block still moving after 5 seconds is returned
		// as it is; the combo test checks the upper block's landing itself.
		BlockElement block = Play.Game.blockgen.InstantiateBlock(BlockShapes.Decode(shape).shape, column);
		Play.Until(() => !block.IsMoving(), 5);
		return block;
	}

	[Fact]
	public void ANewGameIntroducesTheLevelDropsItsBlocksAndRunsTheBeams()
	{
		Play.Start();
		// The buttons are clicked by their visible labels, in order. The first HUD texts name the
		// level, its number and its target score.
		Play.Do("click START GAME", "click ARCADE", "click NEW GAME");
		Assert.Equal(new[] { "PLAIN & SIMPLE", "LEVEL 1", "REACH 5000" }, Play.Shown("hud"));
		// READY? and then GO! must each appear within their limits before the HUD empties and the
		// beams are checked.
		Assert.True(Play.Until(() => Play.Shown("hud").SequenceEqual(new[] { "READY?" }), 7));
		Assert.True(Play.Until(() => Play.Shown("hud").SequenceEqual(new[] { "GO!" }), 5));
		Play.Do("wait 2");
		string[] screen = Play.Screen.Split('\n');
		Assert.Empty(Play.Shown("hud"));
		Assert.Contains("laserPowerUp", Play.Heard);
		// Each screen line begins with a right-aligned row number. Row 0 must hold a cube, row 7
		// must carry a '>' marker and row 5 must end with '<'.
		Assert.Contains(screen, l => l.StartsWith("   0 ") && l.Contains("1"));
		Assert.Contains(screen, l => l.StartsWith("   7 >"));
		Assert.Contains(screen, l => l.StartsWith("   5 ") && l.EndsWith("<"));
		// Only the beam's start point at (-14.7, 7.0) is fixed here; its end point is left open.
		Assert.Contains("beam (-14.7, 7.0) -> ", Play.Screen);
		Assert.Equal(0, EngineHost.Errors);
	}

	[Fact]
	public void CrossingBeamsBurnBlocksAndBurstsCountAsACombo()
	{
		Play.Start();
		Play.EmptyLevel(1);
		Drop("1,8,False,1,1,1,1,1,1,1,1", 10);
		BlockElement upper = Drop("1,8,False,1,1,1,1,1,1,1,1", 10);
		// Two identical blocks are dropped into column 10. A '*' appearing along row 7 is what the
		// test takes as the beam reaching them.
		Assert.True(Play.Until(() => Play.Screen.Contains("   7 >..............*"), 3));
		Assert.True(Play.Until(() => Play.Shown("hover").Contains("80"), 5));
		// The upper block can only stand at y 0 once the cubes below it are gone, so this waits
		// for the first burst.
		Assert.True(Play.Until(() => upper.transform.position.y == 0 && !upper.IsMoving(), 3));
		Assert.True(Play.Until(() => Play.Shown("combo word").Contains("DARK"), 8));
		Assert.True(Play.Until(() => Play.Game.score > 0, 15));
		// The HUD shows the combo factor and the two numbers whose product, 16 × 11 = 176, becomes
		// the whole score.
		Assert.Equal(new[] { "COMBO 2X", "+176", "16 * 11" }, Play.Shown("hud"));
		Assert.Equal(176, Play.Game.score);
		Assert.Contains("scoreCount 1.05", Play.Heard);
	}

	[Fact]
	public void ALaserRegisteredAgainOnACubeLeavesItWithOneUnregister()
	{
		Play.Start();
		Play.EmptyLevel(1);
		CubeElement cube = Drop("1,1,False,1", 0).GetElement(0, 0);
		// Beam sources are the active Laser components whose Source() returns the component
		// itself. The test uses the first two found and needs at least two.
		Laser[] sources = EngineHost.SceneObjects.Select(g => g.GetComponent<Laser>()).Where(l => l != null && l.gameObject.active && l.Source() == l).ToArray();
		cube.RegisterLaser(sources[0], sources[0].changeIndex);
		cube.RegisterLaser(sources[1], sources[1].changeIndex);
		Assert.True(Play.Until(() => Play.Board.Any(l => l.Contains("*")), 2));
		// The cube registers sources[0] a second time, with a newer changeIndex, and then
		// unregisters it once. No '*' may remain on the board afterwards, so the repeat
		// registration must not count twice.
		cube.RegisterLaser(sources[0], sources[0].changeIndex + 1);
		cube.UnregisterLaser(sources[0], sources[0].changeIndex + 1);
		Play.Do("wait 1");
		Assert.DoesNotContain(Play.Board, l => l.Contains("*"));
	}

	[Fact]
	public void AHitOnItsOwnBlockRebuildsABranchFromItsParentAfterItFollowedAFallingCube()
	{
		Play.Start();
		Play.EmptyLevel(1);
		Drop("1,6,False,1,1,1,1,1,1", 15);
		BlockElement split = Drop("1,9,False,1,1,1,1,1,1,1,1,1", 10);
		Drop("1,1,False,1", 10);
		Play.Do("wait 1");
		Assert.Contains("beam (0.0, 7.0) -> (0.0, 55.0)", Play.Screen);
		// Of the nine cubes of the tall block, the one at y 8 is told it moved, as if following a
		// falling cube. The beam from (0, 7) to (0, 55) must come back unchanged.
		Enumerable.Range(0, 9).Select(y => split.GetElement(0, y)).First(c => c.transform.position.y == 8).NotifyMove();
		Play.Do("wait 2");
		Assert.Contains("beam (0.0, 7.0) -> (0.0, 55.0)", Play.Screen);
	}

	[Fact]
	public void AClickDestroysABlockAndShowsItsScoreLoss()
	{
		Play.Start();
		Play.EmptyLevel(1);
		GameManager.UpdateScore(500);
		// Starting from 500, a click on the dropped block costs 7 points, is shown as -7 and
		// leaves no '1' on the board.
		BlockElement block = Drop("2,2,True,11,01", 3);
		Play.Click(block.transform.position);
		Assert.Equal(new[] { "-7" }, Play.Shown("hover"));
		Assert.Equal(493, Play.Game.score);
		Assert.DoesNotContain(Play.Board, l => l.Contains("1"));
	}

	[Fact]
	public void ABurnedStarIsCaughtForAHundredAndTwentyFiveMorePerStarCaught()
	{
		Play.Start();
		Play.EmptyLevel(1);
		Drop("1,8,False,1,1,1,1,1,1,6,6", 10);
		Star star = null;
		for (int caught = 0; caught < 2; caught++) {
			// Each pass waits up to 8 seconds for a star whose SphereCollider is enabled and then
			// clicks it. After two catches the expected total is 225.
			Assert.True(Play.Until(() => (star = EngineHost.SceneObjects.Select(g => g.GetComponent<Star>()).FirstOrDefault(s => s != null && s.GetComponent<SphereCollider>().enabled)) != null, 8));
			Play.Click(star.transform.position);
		}
		Assert.Equal(225, Play.Game.score);
		Assert.Contains("225", Play.Shown("hover"));
	}

	[Fact]
	public void AReinforcedBlockRicochetsAndACrossExplosionClearsItsRowAndColumn()
	{
		Play.Start();
		Play.EmptyLevel(1);
		GameManager.UpdateScore(500);
		BlockElement reinforced = Drop("1,1,False,7", 2);
		// A single reinforced cube survives the click, shows a ricochet on screen and costs
		// nothing.
		Play.Click(reinforced.transform.position);
		Assert.Contains("ricochet", Play.Screen);
		Assert.True(reinforced.gameObject.activeInHierarchy);
		Assert.Equal(500, Play.Game.score);

		BlockElement cross = Drop("1,1,False,8", 10);
		Drop("1,2,False,1,1", 10);
		Drop("2,1,False,11", 15);
		Play.Click(cross.transform.position);
		Assert.Equal(new[] { "-25" }, Play.Shown("hover"));
		// The cross block's loss is shown as -25, while the score is expected to fall by a further
		// 2 as well.
		Assert.Equal(500 - 2 - 25, Play.Game.score);
		Assert.DoesNotContain(Play.Board, l => l.Contains("1") || l.Contains("7"));
	}

	[Fact]
	public void ReachingTheTargetCompletesTheLevelWithATimeBonusAndStartsTheNext()
	{
		Play.Start();
		Play.EmptyLevel(1);
		// Waiting 20 seconds before reaching the target of 5000 sets the play time that the bonus
		// is divided by.
		Play.Do("wait 20");
		GameManager.UpdateScore(5000);
		Assert.True(Play.Until(() => Play.Shown("hud").SequenceEqual(new[] { "********", "LEVEL", "COMPLETE!" }), 1));
		Assert.True(Play.Until(() => Play.Shown("hud").FirstOrDefault() == "TIME BONUS", 5));
		string[] hud = Play.Shown("hud");
		int seconds = int.Parse(hud[2].Split(':')[2]);
		Assert.Equal("PLAY TIME: 0:" + seconds, hud[2]);
		// This recomputes the bonus from the seconds shown. For 20 seconds, 5000^1.5 ≈ 353553
		// divided by 20 gives 17677, and integer division by 100 followed by multiplying by 100
		// rounds it down to 17600.
		int bonus = (int)(System.Math.Pow(5000, 1.5) / seconds) / 100 * 100;
		Assert.Equal(bonus.ToString(), hud[1]);
		Assert.Equal(5000 + bonus, Play.Game.score);
		Assert.True(Play.Until(() => Play.Shown("hud").Contains("LEVEL 2"), 8));
		// The next level's target is expected to be 15000 plus the same bonus.
		Assert.Equal(new[] { "STARS", "LEVEL 2", "REACH " + (15000 + bonus) }, Play.Shown("hud"));
		Assert.Contains("levelComplete", Play.Heard);
	}

	[Fact]
	public void AfterTheLastLevelComesTheFirst()
	{
		Play.Start();
		Play.EmptyLevel(10);
		GameManager.UpdateScore(7500);
		// From the tenth level, a score of 7500 leads back to level 1 within 12 seconds.
		Assert.True(Play.Until(() => Play.Shown("hud").Contains("LEVEL 1"), 12));
		Assert.Equal("PLAIN & SIMPLE", Play.Shown("hud")[0]);
	}

	[Fact]
	public void WithoutABurstThePowerRunsOutAndTheGameIsOver()
	{
		Play.Start();
		Play.EmptyLevel(2);
		// After 110 idle seconds the HUD is still empty. The game-over texts must then come within
		// 15 more seconds.
		Play.Do("wait 110");
		Assert.Empty(Play.Shown("hud"));
		Assert.True(Play.Until(() => Play.Shown("hud").Contains("GAME OVER"), 15));
		Assert.Equal(new[] { "POWER LOST", "GAME OVER", "SCORE: 0" }, Play.Shown("hud"));
		Assert.True(Play.Until(() => Play.Shown("menu").Contains("NEW GAME"), 6));
		// The fourth menu line offers to continue with the level that was lost.
		Assert.Equal("CONTINUE WITH LEVEL 2", Play.Shown("menu")[3]);
	}

	/// <summary>Starts a time-attack level with the generator held and plays its 180 seconds.</summary>
	private static void TimeAttack(int score, int record)
	{
		BlockGenerator.temporarySuspend = true;
		Play.Do("click START GAME", "click TIME ATTACK", "click LEVEL 2 " + record);
		Assert.Equal("TIME ATTACK!", Play.Shown("hud")[2]);
		// The 180 seconds run from when interaction is allowed, so 175 seconds of waiting plus up
		// to 10 more must reach TIME UP.
		Play.Until(() => GameManager.canInteract, 10);
		GameManager.UpdateScore(score);
		Play.Do("wait 175");
		Assert.Empty(Play.Shown("hud"));
		Assert.True(Play.Until(() => Play.Shown("hud").Contains("TIME UP!"), 10));
		Assert.Equal(new[] { "********", "TIME UP!", "SCORE: " + score }, Play.Shown("hud"));
		// The second HUD line settles on the score once the result screen shows.
		Assert.True(Play.Until(() => Play.Shown("hud").Length == 3 && Play.Shown("hud")[1] == score.ToString(), 6));
	}

	[Fact]
	public void TimeAttackEndsAfter180SecondsAndKeepsANewRecord()
	{
		Play.Start();
		TimeAttack(300, 0);
		Assert.Equal(new[] { "NEW RECORD!", "300", "OLD HIGH: 0" }, Play.Shown("hud"));
		// Highscore slot 1 is the one listed in the menu as LEVEL 2.
		Assert.Equal(300, Progress.GetTimeAttackHighscore(1));
		Assert.True(Play.Until(() => Play.Shown("menu").Contains("<<<"), 8));
		Assert.Equal("LEVEL 2      300", Play.Shown("menu")[2]);
	}

	[Fact]
	public void ATimeAttackScoreNotAboveTheRecordIsTooLow()
	{
		Play.Start();
		Progress.SetTimeAttackHighscore(1, 300);
		TimeAttack(300, 300);
		// A score equal to the record counts as too low, plays the buzzer and leaves the record
		// unchanged.
		Assert.Equal(new[] { "SCORE TOO LOW", "300", "HIGHSCORE: 300" }, Play.Shown("hud"));
		Assert.Contains("buzzer", Play.Heard);
		Assert.Equal(300, Progress.GetTimeAttackHighscore(1));
	}

	[Fact]
	public void TheTutorialWalksThroughItsLessonToTheMainMenu()
	{
		Play.Start();
		Play.Do("click TUTORIAL");
		Assert.Contains("You will learn how to play this game.", Play.Shown("help")[0]);
		Play.Do("click CONTINUE", "wait 3");
		Assert.StartsWith("These are glass blocks.", Play.Shown("help")[0]);
		// The first lesson shows 22 glass cubes, counted as '1' characters across the whole board.
		Assert.Equal(22, string.Concat(Play.Board).Count(c => c == '1'));
		Play.Do("click OKAY", "wait 1");
		Assert.StartsWith("And these are two laser beams.", Play.Shown("help")[0]);
		Assert.StartsWith(">", Play.Board.Last());
		Assert.EndsWith("<", Play.Board[Play.Board.Length - 2]);
		Play.Do("click OKAY, BUT HOW?", "wait 1", "click OKAY", "wait 1", "click GOT IT", "wait 1", "click UNDERSTAND", "wait 1");
		Assert.StartsWith("Click or tap on this block", Play.Shown("help")[0]);
		Assert.Empty(Play.Shown("help button"));
		// This reads the arrow's x from its screen line; Substring(7) skips the seven characters
		// of "arrow (".
		Func<float> arrowX = () => float.Parse(Play.Screen.Split('\n').Single(l => l.StartsWith("arrow (")).Substring(7).Split(',')[0], CultureInfo.InvariantCulture);
		Assert.Equal(0.5f, arrowX());

		// A click away from the arrow changes nothing. A click at the arrow's x destroys three
		// cubes, taking the count from 22 to 19.
		Play.Click(new Vector3(-7.5f, 0, 0));
		Assert.Equal(22, string.Concat(Play.Board).Count(c => c == '1'));
		Play.Click(new Vector3(arrowX(), 1, 0));
		Assert.Equal(19, string.Concat(Play.Board).Count(c => c == '1'));
		Play.Do("wait 1");
		Assert.StartsWith("If the same beam loops back", Play.Shown("help")[0]);
		Play.Do("click I SEE", "wait 1");
		Play.Click(new Vector3(arrowX(), 1, 0));
		Assert.True(Play.Until(() => Play.Board.Any(l => l.Contains("*")), 2));
		Assert.True(Play.Until(() => Play.Shown("help").FirstOrDefault() == "Quick! Destroy this block while / the clock is still ticking!", 6));
		// The last click only counts once GameManager.canDestroy has turned true.
		Assert.True(Play.Until(() => GameManager.canDestroy, 4));
		Play.Click(new Vector3(arrowX(), 1, 0));
		Assert.Empty(Play.Shown("help"));
		Assert.True(Play.Until(() => !Play.Screen.Contains("arrow ("), 2));
		Assert.True(Play.Until(() => Play.Shown("help button").Contains("YAY!"), 20));
		Assert.True(Play.Game.score >= 150);
		// Each closing message is dismissed after a one-second wait, which ends at the main menu
		// with an empty board.
		foreach (string button in new[] { "YAY!", "OKAY", "GOT IT!", "GREAT!" }) Play.Do("wait 1", "click " + button);
		Assert.True(Play.Until(() => Play.Shown("menu").Contains("TUTORIAL"), 2));
		Assert.Empty(Play.Board);
		Assert.Equal(0, EngineHost.Errors);
	}
}
