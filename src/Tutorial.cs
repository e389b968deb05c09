/*
 * Scripts the guided tutorial as one coroutine on the same GameObject as the level, game and menu
 * managers. StartTutorial runs it on the instance stored by Awake, so Awake must run first. The
 * coroutine starts a tutorial-mode game and spawns glass blocks and two laser sources. It then
 * steps through HelpHUD messages, pausing until the static next flag is raised, a chosen block
 * breaks, or the score reaches 150. At the end it removes the sources, ends the game and opens the
 * main menu.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour {
	/// <summary>
	/// Set only in Awake; StartTutorial dereferences it, so calling that before Awake fails on
	/// null.
	/// </summary>
	static Tutorial thisobj;
	LevelManager levelManager;
	GameManager gameManager;
	MenuManager menuManager;
	/// <summary>
	/// Polled once per fixed update by each step's wait; the coroutine sets it back to false after
	/// every such wait, so one raise advances only the step being waited on.
	/// </summary>
	public static bool next;
	
	/// <summary>
	/// All three managers are looked up on this same GameObject; if one is missing, GetComponent
	/// yields null and the coroutine fails where it first uses it.
	/// </summary>
	void Awake() {
		thisobj = this;
		levelManager = GetComponent<LevelManager>();
		gameManager = GetComponent<GameManager>();
		menuManager = GetComponent<MenuManager>();
	}
	
	public static void StartTutorial() {
		thisobj.StartCoroutine(thisobj.RunTutorial());
	}
		
	IEnumerator RunTutorial() {
		levelManager.ActiveGameMode = GameMode.Tutorial;
		levelManager.StartGame();
		
		HelpHUD.ShowMessage("Welcome to OverLight tutorial!\nYou will learn how to play this game.", "CONTINUE", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		while (!next) yield return new WaitForFixedUpdate();
		// Without this reset the next wait on the flag would pass at once and skip a message.
		next = false;
		
		HelpHUD.ShowMessage("These are glass blocks.\nThey are the main elements of this game.", "OKAY", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		
		// Each Decode string gives width, height, the variations flag, then one row string per
		// row; the last argument is the column slot.
		BlockElement blFirst = gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("3,2,False,110,011").shape, 2);
		// The 0.15 s pauses stagger the six block spawns across time instead of one frame.
		yield return new WaitForSeconds(0.15f);
		// This block in slot 6 is protected at once and kept in no variable, so it stays
		// unbreakable for the whole tutorial.
		gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("2,3,False,10,11,01").shape, 6).SetDestroyProtect(true);
		yield return new WaitForSeconds(0.15f);
		BlockElement blFifth = gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("2,2,False,10,11").shape, 8);
		yield return new WaitForSeconds(0.15f);
		BlockElement blFourth = gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("1,3,False,1,1,1").shape, 10);
		yield return new WaitForSeconds(0.15f);
		BlockElement blThird = gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("2,3,False,11,01,01").shape, 11);
		yield return new WaitForSeconds(0.15f);
		BlockElement blSecond = gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("3,2,False,011,110").shape, 14);
		
		// Protecting the named blocks stops a click from breaking one before its step; only
		// blFourth and blFifth are unprotected later.
		blFirst.SetDestroyProtect(true);
		blSecond.SetDestroyProtect(true);
		blThird.SetDestroyProtect(true);
		blFourth.SetDestroyProtect(true);
		blFifth.SetDestroyProtect(true);
		
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		BlockElement source0 = gameManager.blockgen.CreateLaserSource(1, false);
		BlockElement source1 = gameManager.blockgen.CreateLaserSource(0, true);
		gameManager.EnableLasers();
		
		HelpHUD.ShowMessage("And these are two laser beams.\nYour goal is to make them intersect.", "OKAY, BUT HOW?", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		// The arrow starts at (-6.5, 10) and points one unit right of the first block's x at
		// height 3.5; later steps move this same arrow with AnimTo.
		Arrow arrow = HelpHUD.CreateArrow(new Vector2(-6.5f, 10f), new Vector2(blFirst.transform.position.x+1f, 3.5f));
		
		HelpHUD.ShowMessage("Notice that the beam is redirected\nwhen it travels within a block.", "OKAY", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		arrow.AnimTo(new Vector2(blSecond.transform.position.x+1f, 3.5f));
		
		HelpHUD.ShowMessage("But if it can continue in the same direction\nwithin the block, it won't redirect.", "GOT IT", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		arrow.AnimTo(new Vector2(blThird.transform.position.x+1f, 3f));
		
		HelpHUD.ShowMessage("If the beam can redirect in two directions\nat once it will split and travel in both.", "UNDERSTAND", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		arrow.AnimTo(new Vector2(blFourth.transform.position.x, 4f));
		
		HelpHUD.ShowMessage("Click or tap on this block to destroy it\nand clear the path for the laser.", string.Empty, "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		// Unprotecting just this block lets the player's click end the step; the wait below checks
		// broken, not next, and the message has no button text.
		blFourth.SetDestroyProtect(false);
		while (!blFourth.broken) yield return new WaitForFixedUpdate();
		// Clears any raise of next made during the block wait, so it cannot skip the following
		// message.
		next = false;
		
		arrow.AnimTo(new Vector2(blThird.transform.position.x+1f, 3f));	
		
		HelpHUD.ShowMessage("If the same beam loops back to itself\nit will stop travelling and do nothing.", "I SEE", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		arrow.AnimTo(new Vector2(blFifth.transform.position.x+0.5f, 3f));
		
		HelpHUD.ShowMessage("Now break this one, so the lasers intersect\nand overheat the blocks.", string.Empty, "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		blFifth.SetDestroyProtect(false);
		while (!blFifth.broken) yield return new WaitForFixedUpdate();
		next = false;
		
		arrow.AnimTo(new Vector2(arrow.transform.position.x, -10f), true);
		HelpHUD.HideMessage();
		
		while (!blFirst.broken) yield return new WaitForFixedUpdate();
		next = false;
		
		// Unlike the earlier blocks this one is never protected, so it can be clicked at once; the
		// arrow sits half a unit right of its x.
		BlockElement blSixth = gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("2,2,False,11,11").shape, 4);
		arrow = HelpHUD.CreateArrow(new Vector2(blSixth.transform.position.x + 0.5f, 10f), new Vector2(blSixth.transform.position.x + 0.5f, 3f));
		
		HelpHUD.ShowMessage("Quick! Destroy this block while\nthe clock is still ticking!", string.Empty, "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		// Spawned protected in slot 8 after the message, leaving blSixth as the only unprotected
		// block in this step.
		gameManager.blockgen.InstantiateBlock(BlockShapes.Decode("3,2,False,111,100").shape, 8).SetDestroyProtect(true);
		
		while (!blSixth.broken) yield return new WaitForFixedUpdate();
		
		arrow.AnimTo(new Vector2(arrow.transform.position.x, -10f), true);
		HelpHUD.HideMessage();
		
		while (!blSecond.broken) yield return new WaitForFixedUpdate();
		while (gameManager.score < 150) yield return new WaitForFixedUpdate();
		
		// Lasers stay on until blSecond has broken and then the score has reached 150, checked in
		// that order.
		gameManager.DisableLasers();
		
		HelpHUD.ShowMessage("Awesome! By blowing up the glass blocks\nyou earned some points.", "YAY!", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		HelpHUD.ShowMessage("But careful! For every block you destroy, you\nloose the points you've earned, so\nchoose wisely which ones to break.",
			"OKAY", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		HelpHUD.ShowMessage("Also if you react quick enough and chain the\nexplosions, you get extra points!",
			"GOT IT!", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		HelpHUD.ShowMessage("Now you should be ready to play\nthe game and get as many points as possible!",
			"GREAT!", "TUTORIAL_NEXT",
			Color.Lerp(Color.green, Color.white, 0.25f));
		
		while (!next) yield return new WaitForFixedUpdate();
		next = false;
		
		HelpHUD.HideMessage();
		
		source0.SilentDestroy();
		source1.SilentDestroy();
		
		levelManager.EndGame();
		menuManager.Screen_Main();
	}
}
