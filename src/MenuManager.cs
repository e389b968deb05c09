/*
 * Builds the menu screens out of clickable text items and routes each click through a static entry
 * into a switch keyed first by screen, then by item. Each screen builder spawns items through
 * CreateMenuOption, which records them so CloseScreen can hide them all; a screen change calls
 * CloseScreen before building the next one. Settings are saved to PlayerPrefs by property setters.
 * A confirm dialog stores the item and screen pairs that its yes and no answers replay. Items with
 * an empty item ID are shown but ignore clicks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {
	/// <summary>
	/// ShowSignature prints this after "VERSION ", and the text's length also sets where that label
	/// sits.
	/// </summary>
	private static string VERSION = "0.3.5";
	
	/// <summary>
	/// Set in Awake so the static Clicked can forward to this instance, so Clicked needs Awake to
	/// have run first.
	/// </summary>
	private static MenuManager thisobj;
	
	
	
	public GameObject menuItem_prefab;
	/// <summary>
	/// These are the textures whose filter mode the highQuality setter switches, and each one needs
	/// a main texture.
	/// </summary>
	public List<Material> materials;
	public Transform barTextMainObj;
	private BeamText barTextMain;
	
	/// <summary>
	/// Holds the items of the screen now shown: CreateMenuOption adds to it, and CloseScreen hides
	/// them and clears it.
	/// </summary>
	private List<MenuOption> currentItems;
	
	private LevelManager levelManager;
	private GameManager gameManager;
	private AudioManager audioManager;
	
	private bool clickLock;
	
	
	private bool highQuality_intern;
	public bool highQuality {
		get {
			return highQuality_intern;
		}
		// Saves the choice as 1 or 0 under SETTING_QUALITY and applies it at once, using bilinear
		// filtering when true and point filtering when false on every listed material.
		set {
			highQuality_intern = value;
			PlayerPrefs.SetInt("SETTING_QUALITY", value ? 1 : 0);
			foreach(Material mat in materials) {
				mat.mainTexture.filterMode = value ? FilterMode.Bilinear : FilterMode.Point;
			}
		}
	}
	
	private static BackgroundMode bgMode_intern;
	/// <summary>
	/// Static so other code can read the mode without the instance. The setter stores the enum's
	/// integer under BG_MODE, and Awake restores it from there.
	/// </summary>
	public static BackgroundMode backgroundMode {
		get {
			return bgMode_intern;
		}
		set {
			bgMode_intern = value;
			PlayerPrefs.SetInt("BG_MODE", (int)value);
		}
	}
	
	/// <summary>
	/// The CONFIRM screen replays these: YES calls Clicked with the yes pair and NO with the no
	/// pair. ConfirmChoice sets them.
	/// </summary>
	private string yes_itemID, yes_screenID, no_itemID, no_screenID;
	
	/// <summary>
	/// Handles to labels that click handlers rewrite in place, so the screen is not rebuilt.
	/// </summary>
	private MenuOption optionSoundLevel, optionMusicLevel;
	private MenuOption optionQualityName, optionQualityDesc;
	private MenuOption optionBGmode;
	
	/// <summary>
	/// Any value outside the three named modes shows "???" here and white in bgModeColor.
	/// </summary>
	private string bgModeNameStr {
		get {
			switch(bgMode_intern) {
				case BackgroundMode.Vivid:
					return "VIVID";
				case BackgroundMode.Dark:
					return "DARK";
				case BackgroundMode.None:
					return "NONE";
				default:
					return "???";
			}
		}
	}
	
	private Color bgModeColor {
		get {
			switch(bgMode_intern) {
				case BackgroundMode.Vivid:
					return Color.yellow;
				case BackgroundMode.Dark:
					return Color.cyan;
				case BackgroundMode.None:
					return Color.red;
				default:
					return Color.white;
			}
		}
	}
	
	private string qualityNameStr {
		get {
			return highQuality ? "HIGH" : "LOW";
		}
	}
	
	private string qualityDescStr {
		get {
			return highQuality ? "BILINEAR FILTERING" : "POINT FILTERING";
		}
	}
	
	private Color qualityTextColor {
		get {
			// Half way from gray to green for high quality, or to red for low.
			return Color.Lerp(Color.gray, highQuality ? Color.green : Color.red, 0.5f);
		}
	}
	
	/// <summary>
	/// The saved first level index of the level-select page, kept per game mode under the mode's
	/// integer plus "_LASTPAGE", with a default of 0. For example, a mode whose integer is 1 uses
	/// "1_LASTPAGE". It moves in steps of 5, the number of levels per page.
	/// </summary>
	private int LastLevelSelectPage {
		get {
			return PlayerPrefs.GetInt(((int)levelManager.ActiveGameMode).ToString() + "_LASTPAGE", 0);
		}
		set {
			PlayerPrefs.SetInt(((int)levelManager.ActiveGameMode).ToString() + "_LASTPAGE", value);
		}
	}
	
	/// <summary>
	/// Takes the LevelManager, GameManager and AudioManager from this same object, restores the
	/// background mode and keeps the screen from sleeping.
	/// </summary>
	void Awake() {
		thisobj = this;
		
		barTextMain = barTextMainObj.GetComponent<BeamText>();
		
		currentItems = new List<MenuOption>();
		
		clickLock = false;
		
		levelManager = GetComponent<LevelManager>();
		gameManager = GetComponent<GameManager>();
		audioManager = GetComponent<AudioManager>();
		
		// This goes through the setter, so the loaded value is also written back to BG_MODE; a
		// missing key gives mode 0.
		backgroundMode = (BackgroundMode)PlayerPrefs.GetInt("BG_MODE", 0);
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	/// <summary>
	/// Runs after Awake, so barTextMain and the managers are set before the main screen is built.
	/// </summary>
	void Start() {
		barTextMain.FadeIn(40.0f);
		Screen_Main();
	}
	
	void Update() {
		// Recolours the bar text every frame from GameManager.hueProgress, at saturation 0.6 and
		// brightness 1.
		barTextMain.SetColor(new HSBColor(GameManager.hueProgress, 0.6f, 1.0f).ToColor());
	}
	
	/// <summary>
	/// Spawns one item from the prefab, sets its IDs, text and colour, places it and scales x and y
	/// by size. It records the item so the next CloseScreen removes it. An empty itemID makes a
	/// label that ignores clicks.
	/// </summary>
	private MenuOption CreateMenuOption(string itemID, string screenID, string text, Color c, Vector2 position, float size) {
		MenuOption menuitem = ((GameObject)Instantiate(menuItem_prefab)).GetComponent<MenuOption>();
		menuitem.Configure(itemID, screenID, text, c);
		menuitem.transform.position = position;
		menuitem.transform.localScale = new Vector3(size, size, 1.0f);
		
		currentItems.Add(menuitem);
		
		return menuitem;
	}
	
	
	
	private IEnumerator ClickLock() {
		yield return new WaitForSeconds(0.2f);
		clickLock = false;
	}
	
	
	/// <summary>
	/// Static entry called by MenuOption on a click, and by the CONFIRM case to replay a stored
	/// choice.
	/// </summary>
	public static void Clicked(string itemID, string screenID) {
		thisobj.ClickedIntern(itemID, screenID);
	}
	
	private void ClickedIntern(string itemID, string screenID) {
		// Labels and disabled items carry an empty ID, so they neither play the click sound nor
		// act.
		if(itemID == string.Empty) {
			return;
		}
		AudioManager.PlayMenuClick();
		
		// Dispatches on the screen first because the same item ID, such as BACK or REOPEN, means
		// different things on different screens.
		switch(screenID) {
			case "MAIN": {
				switch(itemID) {
					case "START GAME":
						CloseScreen();
						Screen_Gamemodes();
						break;
					
					case "TUTORIAL":
						
						CloseScreen();
						Tutorial.StartTutorial();
						break;
					
					case "CREDITS":
						CloseScreen();
						// Credits has no screen builder of its own: its only item, BACK, is made
						// here and Credits.Show handles the rest.
						CreateMenuOption("BACK", "CREDITS", "BACK", Color.Lerp(Color.red, Color.gray, 0.5f), new Vector2(9.0f, 0.5f), 0.8f);
						Credits.Show(true);
						break;
					
					case "SETTINGS":
						CloseScreen();
						Screen_Settings();
						break;
					
					case "QUIT":
						// YES replays QUIT_CONFIRM on MAIN, and NO replays REOPEN on MAIN, which
						// rebuilds the main screen.
						ConfirmChoice("REALLY QUIT?", "QUIT_CONFIRM", "MAIN", "REOPEN", "MAIN");
						break;
					
					case "QUIT_CONFIRM":
						Application.Quit();
						break;
					
					case "REOPEN":
						CloseScreen();
						Screen_Main();
						break;
				}
				break;
			}
			
			case "CREDITS": {
				switch(itemID) {
					case "BACK":
						CloseScreen();
						Credits.Show(false);
						Screen_Main();
						break;
				}
				break;
			}
			
			case "SETTINGS": {
				switch(itemID) {
					case "SOUND_UP":
						// Volume clicks keep the current screen and only refresh the percentage
						// label; each click moves the level by 0.05.
						audioManager.volumeSFX += 0.05f;
						optionSoundLevel.SetText(VolumeString("SOUND"));
						break;
					
					case "SOUND_DOWN":
						audioManager.volumeSFX -= 0.05f;
						optionSoundLevel.SetText(VolumeString("SOUND"));
						break;
					
					case "MUSIC_UP":
						audioManager.volumeMUS += 0.05f;
						optionMusicLevel.SetText(VolumeString("MUSIC"));
						break;

					case "MUSIC_DOWN":
						audioManager.volumeMUS -= 0.05f;
						optionMusicLevel.SetText(VolumeString("MUSIC"));
						break;
					
					case "BACK":
						CloseScreen();
						Screen_Main();
						break;
					
					case "QUALITY":
						// The toggle goes through the setter, which saves and applies the filter,
						// and then both labels take the new text and colour.
						highQuality = !highQuality;
						optionQualityName.SetText(qualityNameStr);
						optionQualityDesc.SetText(qualityDescStr);
						optionQualityName.SetColor(qualityTextColor);
						optionQualityDesc.SetColor(qualityTextColor);
						break;
					
					case "BGMODE":
						// Cycles through the mode values 0, 1 and 2 and back round; for example, 2
						// becomes (2+1)%3 = 0.
						backgroundMode = (BackgroundMode)(((int)backgroundMode + 1) % 3);
						optionBGmode.SetText(bgModeNameStr);
						optionBGmode.SetColor(bgModeColor);
						break;
				}
				break;
			}
			
			case "GAMEMODE": {
				switch(itemID) {
					case "ARCADE":
						
						// The mode is set before the next screen because the page key and the
						// level list read it.
						levelManager.ActiveGameMode = GameMode.Arcade;
						CloseScreen();
						Screen_StartGame();
						break;
					
					case "TIME ATTACK":
						
						levelManager.ActiveGameMode = GameMode.TimeAttack;
						CloseScreen();
						Screen_LevelSelect();
						break;
					
					case "BACK":
						CloseScreen();
						Screen_Main();
						break;
				}
				break;
			}
			
			case "STARTGAME": {
				switch(itemID) {
					case "NEW GAME":
						CloseScreen();
						// StartGame takes 1-based level numbers, the same numbers the level list
						// uses as IDs.
						levelManager.StartGame(1);
						break;
					
					case "CONTINUE":
						CloseScreen();
						// Only reachable when LatestLevel is not zero, because Screen_StartGame
						// otherwise gives CONTINUE an empty ID.
						levelManager.StartGame(levelManager.LatestLevel);
						break;
					
					case "LEVEL SELECT":
						CloseScreen();
						Screen_LevelSelect();
						break;
					
					case "BACK":
						CloseScreen();
						Screen_Gamemodes();
						break;
				}
				break;
			}
			
			case "LEVEL SELECT": {
				switch(itemID) {
					case "BACK":
						CloseScreen();
						// Returns to the screen that led here: Arcade came through the start-game
						// screen, and Time Attack came straight from the mode list.
						switch(levelManager.ActiveGameMode) {
							case GameMode.Arcade:
								Screen_StartGame();
								break;
							case GameMode.TimeAttack:
								Screen_Gamemodes();
								break;
						}
						break;
					
					case "<":
						// Pages move five levels at a time, and the rebuilt screen reads the saved
						// start back. The arrows carry these IDs only when a page exists in that
						// direction.
						LastLevelSelectPage -= 5;
						CloseScreen();
						Screen_LevelSelect();
						break;
					
					case ">":
						LastLevelSelectPage += 5;
						CloseScreen();
						Screen_LevelSelect();
						break;
					
					default:
						CloseScreen();
						// Any other ID here is a level number from the list; for example, "7"
						// starts level 7.
						levelManager.StartGame(int.Parse(itemID));
						break;
				}
				break;
			}
			
			case "CONFIRM": {
				switch(itemID) {
					case "YES":
						Clicked(yes_itemID, yes_screenID);
						break;
					
					case "NO":
						Clicked(no_itemID, no_screenID);
						break;
				}
				break;
			}
			
			case "PAUSED": {
				switch(itemID) {
					case "RESUME":
						CloseScreen();
						gameManager.Resume();
						break;
					
					case "REOPEN":
						CloseScreen();
						Screen_Paused();
						break;
					
					case "END GAME":
						CloseScreen();
						// ConfirmChoice calls CloseScreen again, and that second call finds the
						// list already empty.
						ConfirmChoice("REALLY END?", "END GAME CONFIRMED", "PAUSED", "REOPEN", "PAUSED");
						break;
					
					case "END GAME CONFIRMED":
						CloseScreen();
						levelManager.EndGame();
						// After the game ends, the start-game screen is shown whatever mode was
						// active.
						Screen_StartGame();
						break;
				}
				break;
			}
			
			case "HelpHUD": {
				switch(itemID) {
					case "TUTORIAL_NEXT":
						// Sets Tutorial.next and leaves the current items in place.
						Tutorial.next = true;
						break;
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Replaces the current screen with a question and YES and NO items on the CONFIRM screen, and
	/// stores the pairs those answers replay through Clicked.
	/// </summary>
	public void ConfirmChoice(string question, string yes_itemID, string yes_screenID, string no_itemID, string no_screenID) {
		CloseScreen();
		
		this.yes_itemID = yes_itemID;
		this.yes_screenID = yes_screenID;
		this.no_itemID = no_itemID;
		this.no_screenID = no_screenID;
		
		CreateMenuOption("QUESTION", "CONFIRM", question, Color.gray, new Vector2(0.0f, 12.0f), 0.8f);
		CreateMenuOption("YES", "CONFIRM", "YES", Color.Lerp(Color.gray, Color.green, 0.5f), new Vector2(-6.0f, 4.0f), 1.2f);
		CreateMenuOption("NO", "CONFIRM", "NO", Color.Lerp(Color.gray, Color.red, 0.5f), new Vector2(7.0f, 4.0f), 1.2f);
	}
	
	
	
	/// <summary>
	/// Hides each recorded item, which clears its IDs and fades it before it is destroyed, then
	/// empties the list for the next screen.
	/// </summary>
	private void CloseScreen() {
		foreach(MenuOption menuitem in currentItems) {
			menuitem.Hide();
		}
		currentItems.Clear();
	}
	
	/// <summary>
	/// Puts two small labels near the bottom corners. The x position scales 8 units by width over
	/// 0.8 times height, then moves inward 0.3 per character plus two. At 1600x900 the version text
	/// of 13 characters sits at 8*(1600/720) - 15*0.3, about 13.3. The other label mirrors this on
	/// the left.
	/// </summary>
	private void ShowSignature() {
		CreateMenuOption(
			"VERSION_NUMBER",
			"MAIN",
			"VERSION " + VERSION,
			Color.gray,
			new Vector2(8.0f * (Screen.width / (Screen.height * 0.8f)) - (("VERSION " + VERSION).Length + 2) * 0.3f, 0.15f),
			0.3f
		);
		CreateMenuOption(
			"MADE BY JALVARIA",
			"MAIN",
			"MADE BY JALVARIA",
			Color.white,
			new Vector2(-8.0f * (Screen.width / (Screen.height * 0.8f)) + ("MADE BY JALVARIA".Length + 2) * 0.3f, 0.15f),
			0.3f
		);
	}
	
	
	
	/// <summary>
	/// Lays out the items from y 13.75 downward, stepping 15 divided by the count, which is 2.5 for
	/// six items. NEWS is dimmed and has an empty ID, so it shows but does nothing.
	/// </summary>
	public void Screen_Main() {
		string[] items = {"START GAME", "NEWS", "TUTORIAL", "SETTINGS", "CREDITS", "QUIT"};
		float posY = 13.75f;
		foreach(string itemName in items) {
			string itemID = itemName;
			Color c = Color.gray;
			if(itemName == "START GAME") {
				c = Color.Lerp(Color.gray, Color.green, 0.5f);
			}
			if(itemName == "QUIT") {
				c = Color.Lerp(Color.gray, Color.red, 0.5f);
			}
			if(itemName == "NEWS") {
				c = Color.Lerp(Color.gray, Color.black, 0.75f);
				itemID = string.Empty;
			}
			CreateMenuOption(itemID, "MAIN", itemName, c, new Vector2(0.0f, posY), 0.85f);
			
			posY -= 15.0f / items.Length;
		}
		
		ShowSignature();
	}
	
	/// <summary>
	/// Only ARCADE and TIME ATTACK have GAMEMODE handlers, so the other modes are dimmed and get a
	/// COMING SOON caption. Each caption sits 1.3 below its item, and rows are 15/5 = 3 apart.
	/// </summary>
	private void Screen_Gamemodes() {
		string[] items = {"ARCADE", "TIME ATTACK", "CLEAN UP", "PUZZLE", "BACK"};
		float posY = 13.75f;
		foreach(string itemName in items) {
			Color c = Color.Lerp(Color.gray, Color.black, 0.75f);
			if(itemName == "ARCADE" || itemName == "TIME ATTACK") {
				c = Color.gray;
			}
			if(itemName == "BACK") {
				c = Color.Lerp(Color.gray, Color.red, 0.5f);
			}
			
			if(itemName != "BACK" && itemName != "ARCADE" && itemName != "TIME ATTACK") {
				CreateMenuOption(
					string.Empty,
					"GAMEMODE",
					"COMING SOON",
					Color.Lerp(Color.red, Color.black, 0.75f),
					new Vector2(0.0f, posY - 1.3f),
					0.3f
				);
			}
			
			if(itemName == "ARCADE") {
				CreateMenuOption(
					string.Empty,
					"GAMEMODE",
					"COLLECT POINTS TO GET TO THE NEXT LEVEL!",
					Color.Lerp(Color.gray, Color.black, 0.50f),
					new Vector2(0.0f, posY - 1.3f),
					0.3f
				);
			}
			
			if(itemName == "TIME ATTACK") {
				CreateMenuOption(
					string.Empty,
					"GAMEMODE",
					"HOW MUCH POINTS YOU GET IN 5 MINUTES?",
					Color.Lerp(Color.gray, Color.black, 0.50f),
					new Vector2(0.0f, posY - 1.3f),
					0.3f
				);
			}
			
			CreateMenuOption(itemName, "GAMEMODE", itemName, c, new Vector2(0.0f, posY), 0.85f);
			
			posY -= 15.0f / items.Length;
		}
		
		ShowSignature();
	}
	
	/// <summary>
	/// A LatestLevel of 0 means no level has been played, which dims CONTINUE and drops its ID.
	/// Captions sit 1.6 below three of the items, and rows are 15/4 = 3.75 apart.
	/// </summary>
	public void Screen_StartGame() {
		string[] items = {"NEW GAME", "CONTINUE", "LEVEL SELECT", "BACK"};
		float posY = 13.75f;
		
		bool levelPlayed = levelManager.LatestLevel != 0;
		
		foreach(string itemName in items) {
			string itemID = itemName;
			
			Color c = Color.gray;
			// NEW GAME turns green only when CONTINUE is also available; otherwise it stays plain
			// gray.
			if(itemName == "NEW GAME" && levelPlayed) {
				c = Color.Lerp(Color.gray, Color.green, 0.5f);
			}
			
			if(itemName == "CONTINUE" && !levelPlayed) {
				c = Color.Lerp(Color.gray, Color.black, 0.75f);
				itemID = string.Empty;
			}
			else if(itemName == "CONTINUE") {c = Color.Lerp(Color.gray, Color.green, 0.5f);}
			
			if(itemName == "LEVEL SELECT") {
				c = Color.Lerp(Color.magenta, Color.gray, 0.5f);
			}
			
			if(itemName == "BACK") {
				c = Color.Lerp(Color.gray, Color.red, 0.5f);
			}
			
			CreateMenuOption(itemID, "STARTGAME", itemName, c, new Vector2(0.0f, posY), 0.85f);
			if(itemName == "NEW GAME") {
				CreateMenuOption(string.Empty, "STARTGAME", "START LEVEL 1", Color.Lerp(c, Color.black, 0.5f), new Vector2(0.0f, posY - 1.6f), 0.35f);
			}
			if(itemName == "CONTINUE") {
				CreateMenuOption(string.Empty, "STARTGAME", levelPlayed ? "CONTINUE WITH LEVEL " + levelManager.LatestLevel : "YOU HAVEN'T PLAYED ANY LEVEL YET", Color.Lerp(c, Color.black, 0.5f), new Vector2(0.0f, posY - 1.6f), 0.35f);
			}
			if(itemName == "LEVEL SELECT") {
				CreateMenuOption(string.Empty, "STARTGAME", "START WITH ANY LEVEL", Color.Lerp(Color.cyan, Color.gray, 0.5f), new Vector2(0.0f, posY - 1.6f), 0.35f);
			}
			
			posY -= 15.0f / items.Length;
		}
		
		ShowSignature();
	}
	
	/// <summary>
	/// Builds the pause screen: a large untouchable title, then RESUME and END GAME, with no
	/// signature.
	/// </summary>
	public void Screen_Paused() {
		CreateMenuOption(
			string.Empty,
			"PAUSED",
			"PAUSED",
			Color.gray,
			new Vector2(0.0f, 13.0f),
			1.5f
		);
		CreateMenuOption(
			"RESUME",
			"PAUSED",
			"RESUME",
			Color.Lerp(Color.gray, Color.green, 0.5f),
			new Vector2(0.0f, 8.0f),
			0.8f
		);
		CreateMenuOption(
			"END GAME",
			"PAUSED",
			"END GAME",
			Color.Lerp(Color.gray, Color.red, 0.5f),
			new Vector2(0.0f, 4.0f),
			0.8f
		);
	}
	
	/// <summary>
	/// Any name other than SOUND reads the music volume; for example, 0.35 gives "35%".
	/// </summary>
	private string VolumeString(string s) {
		return (Mathf.RoundToInt(100.0f * ((s == "SOUND") ? audioManager.volumeSFX : audioManager.volumeMUS))).ToString() + "%";
	}
	
	/// <summary>
	/// Each volume row puts the name on the left, the percentage at x 5, minus at 0.5 and plus at
	/// 10. Rows are 2.5 apart, and the background row takes the next slot. The button IDs join the
	/// name with _UP or _DOWN, which gives the SOUND_UP and related cases.
	/// </summary>
	private void Screen_Settings() {
		float posY = 13.75f;
		string[] items = {"SOUND", "MUSIC"};
		foreach(string itemName in items) {
			CreateMenuOption(
				string.Empty,
				"SETTINGS",
				itemName + ":",
				Color.gray,
					new Vector2(-6.5f, posY),
				0.8f
			);
			MenuOption levelText = CreateMenuOption(
				string.Empty,
				"SETTINGS",
				VolumeString(itemName),
				Color.gray,
				new Vector2(5.0f, posY),
				0.8f
			);
			// Keeps the percentage label so later clicks can rewrite only that label.
			if(itemName == "SOUND") {
				optionSoundLevel = levelText;
			}
			else {
				optionMusicLevel = levelText;
			}
			
			CreateMenuOption(
				itemName + "_UP",
				"SETTINGS",
				"+",
				Color.Lerp(Color.gray, Color.green, 0.5f),
				new Vector2(10.0f, posY),
				1.2f
			);
			CreateMenuOption(
				itemName + "_DOWN",
				"SETTINGS",
				"-",
				Color.Lerp(Color.gray, Color.red, 0.5f),
				new Vector2(0.5f, posY),
				1.2f
			);
			
			posY -= 2.5f;
		}
		
		CreateMenuOption(
			string.Empty,
			"SETTINGS",
			"BACKGROUND:",
			Color.gray,
			new Vector2(-4.6f, posY),
			0.6f
		);
		// The mode name is itself the button, and clicking it cycles the mode.
		optionBGmode = CreateMenuOption(
			"BGMODE",
			"SETTINGS",
			bgModeNameStr,
			bgModeColor,
			new Vector2(5.5f, posY),
			0.6f
		);
		
		CreateMenuOption("BACK", "SETTINGS", "BACK", Color.Lerp(Color.gray, Color.red, 0.5f), new Vector2(0.0f, 2.0f), 0.8f);
		
		ShowSignature();
	}
	
	/// <summary>
	/// Shows five levels from the saved start, then the arrows and BACK along y 1. The back arrow
	/// works only when the start is above 0, and the forward arrow only when start + 5 is below the
	/// arcade level count. With 12 levels, starts 0 and 5 offer forward but 10 does not.
	/// </summary>
	public void Screen_LevelSelect() {
		int pageStart = LastLevelSelectPage;
		
		Screen_LevelList(LastLevelSelectPage);
		
		bool showPrev = false;
		bool showNext = false;
		
		if(pageStart > 0) {
			showPrev = true;
		}
		
		if(pageStart + 5 < Levels.arcade.Length) {
			showNext = true;
		}
		
		CreateMenuOption(
			showPrev ? "<" : string.Empty,
			"LEVEL SELECT",
			"<<<",
			Color.Lerp(showPrev ? Color.green : Color.black, Color.gray, 0.5f),
			new Vector2(-5.5f, 1.0f),
			0.6f
		);
		CreateMenuOption(
			showNext ? ">" : string.Empty,
			"LEVEL SELECT",
			">>>",
			Color.Lerp(showNext ? Color.green : Color.black, Color.gray, 0.5f),
			new Vector2(6.3f, 1.0f),
			0.6f
		);
		
		CreateMenuOption("BACK", "LEVEL SELECT", "BACK", Color.Lerp(Color.red, Color.gray, 0.5f), new Vector2(0.0f, 1.0f), 0.6f);
	}
	/// <summary>
	/// Lists up to five levels from index start, stopping at the end of Levels.arcade. Each row's
	/// ID is the 1-based level number, and a caption below it shows the LevelInfo name. Row colours
	/// blend from yellow toward cyan and are lightened a quarter toward white.
	/// </summary>
	private void Screen_LevelList(int start) {
		float posY = 13.85f;
		for(int i = 0; i < 5; i++) {
			if(i + start >= Levels.arcade.Length) {
				return;
			}
			Color c = Color.Lerp(Color.yellow, Color.cyan, i / 4.0f);
			c = Color.Lerp(c, Color.white, 0.25f);
				string leveltext = "LEVEL " + (i + 1 + start).ToString();
				string scoretext = string.Empty;
				
				if(levelManager.ActiveGameMode == GameMode.TimeAttack) {
					scoretext = Progress.GetTimeAttackHighscore(i + start).ToString();
					
					// In Time Attack, the highscore, looked up by 0-based index, is padded so the
					// row reaches 16 characters. For example, "LEVEL 3" (7) with "1200" (4) gets 5
					// spaces, and longer rows get none.
					int spaces = 16 - (leveltext.Length + scoretext.Length);
					for(int j = 0; j < spaces; j++) {
						scoretext = " " + scoretext;
					}
				}
			
				CreateMenuOption((i + 1 + start).ToString(), "LEVEL SELECT", leveltext + scoretext, c, new Vector2(0.0f, posY), 0.6f);
			LevelInfo info = new LevelInfo(Levels.arcade[i + start]);
			CreateMenuOption(string.Empty, "LEVEL SELECT", info.levelName, c, new Vector2(0.0f, posY - 1.2f), 0.35f);
			posY -= 2.5f;
		}
	}
}
