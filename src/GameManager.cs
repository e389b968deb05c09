/*
 * Runs the game's per-frame mechanics as one scene-wide instance, and other objects reach it
 * through static members. Blocks and lasers register themselves in shared lists. Update uses those
 * lists to advance a burn value, and when that value crosses a combo-dependent threshold it bursts
 * every burning block into a pending combo. A trigger that fills over time later adds that combo
 * to the score through SetScore, which can end an Arcade level. StartLevel runs LoadLevel as a
 * coroutine that builds the floor and block generator, waits for blocks to settle and then enables
 * lasers. FixedUpdate cycles a hue that SetBgColor spreads over the HUD and background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// General game settings
/// Manages game mechanics, boardsize and general settings
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; every static member dereferences it, so none of them may be used before Awake
	/// has run.
	/// </summary>
	private static GameManager thisobj;
	//general prefabs
	private LevelManager levelManager;
	public GameObject blockGenerator_prefab;
	public GameObject floor_prefab;
	public GameObject temporaryHoverText_prefab;
	public Transform scoreTextObj;
	private BeamText scoreText;
	public Transform mainCameraObj;
	private MainCamera mainCamera;
	public Transform textHUDObj;
	public TextHUD textHUD;
	public Transform backCameraObj;
	private BackgroundCamera backCamera;
	public Transform glowBackObj;
	private PackedSprite glowBack;
	public Transform dimFrontObj;
	private PackedSprite dimFront;
	public Transform hudGlassObj;
	private PackedSprite hudGlass;
	public Transform reflectFlareObj;
	private PackedSprite reflectFlare;
	public Transform largeHalo;
	
	//might be needed for game instaces
	private Floor floor;
	/// <summary>
	/// Sum of the cube counts passed to RegisterBurningBlock and UnregisterBurningBlock; it scales
	/// shake and glow and becomes the combo size at a burst.
	/// </summary>
	private int burningCubes;
	
	/// <summary>
	/// Blocks add and remove themselves here; itemsBusy and LoadLevel wait until it is empty.
	/// </summary>
	private List<BlockElement> fallingBlocks;
	private List<BlockElement> laserSources;
	private List<BlockElement> burningBlocks;
	private List<Laser> activeLasers;
	/// <summary>
	/// Laser positions copied from the level in LoadLevel; EnableLasers turns each into a source
	/// kept in levelLaserSources, which DisableLasers destroys and empties.
	/// </summary>
	private List<LaserPos> levelLasers;
	private List<BlockElement> levelLaserSources;
	
	public BlockGenerator blockgen;
	
	/// <summary>
	/// Clamped copy of intern_burnProgress in 0..1; the internal value may pass 1, because a burst
	/// only fires at a threshold of up to 2.
	/// </summary>
	public static float burnProgress;
	/// <summary>
	/// Ramped through intern_laserWidthMult over two seconds after lasers are enabled; canDestroy
	/// and canInteract need it to reach 1.
	/// </summary>
	public static float laserWidthMult;
	private float intern_laserWidthMult;
	private bool lasersEnabled;
	private float intern_burnProgress;
	
	/// <summary>
	/// Phase of the burn oscillation while lasers are active; resetting it to 4π/3 makes the
	/// oscillation start near 0.25 + sin(4π/3)·0.25 ≈ 0.03.
	/// </summary>
	private float angle;
	private float glowBackLevelConst;
	private float glowBackLevelBurst;
		
	/// <summary>
	/// When it reaches 1, the pending combo is counted and it returns to 0; it also drives the HUD
	/// glass progress and the ticking sound.
	/// </summary>
	private float countScoreTrigger;	
		
	private bool dimmed_intern;
	public bool dimmed {
		get { return dimmed_intern; }
		set { dimmed_intern = value; Cursor.SwitchDepth(value); }
	}
	
	private float dimLevel;
	
	public float frontGlowLevel; //black!
	
	//running gameparameters
	public LevelInfo currentLevel {get; private set;}
	private bool paused;
	private bool levelStarted;

	private int intern_blockHeight;
	public static int blocksHeight {
		get { return thisobj.intern_blockHeight; }
		private set { thisobj.intern_blockHeight = value; }
	}
	public static float fallDelay {get; private set;}
	
	public static bool gameBusy {
		// True while a combo has gathered cubes that have not yet been counted into the score.
		get { return thisobj.cubesCount != 0; } // may be used to prevent cube clicks...
	}
	public static bool canDestroy {
		// Stricter than canInteract: it also needs no burn in progress, no flying background text
		// and an expired HUD text timeout.
		get { return !BgText.flyText && !thisobj.paused && burnProgress == 0f && thisobj.lasersEnabled && laserWidthMult >= 1f && thisobj.textHideTimeout == 0f; }
	}
	public static bool canInteract {
		get { return !thisobj.paused && thisobj.lasersEnabled && laserWidthMult >= 1f; }
	}
	public static bool itemsBusy {
		get { return (thisobj.fallingBlocks.Count > 0 || thisobj.activeLasers.Count > 0 || (thisobj.burningCubes > 0)); }
	}
	
	private static float externalBackGlow_intern;
	/// <summary>
	/// The setter keeps only the largest value written, and Update resets it to 0 each frame, so
	/// callers must write it every frame to keep the glow.
	/// </summary>
	public static float externalBackGlow { 
		get { return externalBackGlow_intern; }
		set { externalBackGlow_intern = Mathf.Max(externalBackGlow_intern, value); }
	}
	private static float externalShake_intern;
	/// <summary>
	/// Same keep-the-maximum rule as externalBackGlow; it is reset every frame after the camera
	/// shake is applied.
	/// </summary>
	public static float externalShake {
		get { return externalShake_intern; }
		set { externalShake_intern = Mathf.Max(externalShake_intern, value); }
	}
	public static Color textHUDcolorOverride;
	public float loseProgress;
	public float timeElapsed {get; private set;}
	
	//general gamemodes
	public int score {get; private set;}
	public int targetScore; //next level
	
	private int comboCount;
	private int cubesCount;
	private int starCount;
	public int currentComboScore {
		// Each cube is worth 10 plus 1 for every combo step after the first; for example 8 cubes
		// at combo 3 give 8·(10+2) = 96.
		get { return cubesCount * (10 + (comboCount - 1) * 1); }
	}
	
	public float textHideTimeout {get; private set;}
	
	//static gamemodes
	public static float hueProgress {get; private set;}
	
	//modifier bestiary variables
	private int soundGlassBreak_panCount;
	private float soundGlassBreak_panSum;
	private float soundGlassBreak_vol;
	private static TemporaryHoverText lastComboScoreTempHover;
	private static TemporaryHoverText lastStarTempHover;
	
	private void FixedUpdate ()
	{
		// colorstuff
		hueProgress += 0.00025f;
		// With a step of 0.00025, the hue wraps about every 4000 fixed steps.
		if (hueProgress > 1f) hueProgress = 0f;
		SetBgColor(hueProgress);
	}
	
	private void Update ()
	{
		// Pause itself returns early when lasers are off, so Escape does nothing before a level
		// starts or while already paused.
		if (Input.GetKeyDown(KeyCode.Escape) && !paused) {
			Pause();
		}
		
		//Burnstuff
		if (burningBlocks.Count != 0) {
			// With no laser active, progress climbs 1 per second. With a laser active it
			// oscillates between 0 and 0.5, below the burst threshold except where that threshold
			// has dropped to its 0.5 floor.
			if (activeLasers.Count == 0) {
				intern_burnProgress += Time.deltaTime * 1f;
			} else {
				// The oscillation speeds up with the combo: 10 rad/s at combo 0, 20 rad/s at combo
				// 5.
				angle += Time.deltaTime * 10f * ((comboCount + 5) / 5f);
				intern_burnProgress = 0.25f + Mathf.Sin(angle) * 0.25f;
			}
		} else {
			angle = Mathf.PI * 4f / 3f;
			intern_burnProgress -= Time.deltaTime * 2f;
			if (intern_burnProgress < 0f) intern_burnProgress = 0f;
		}
		// Counts only while interaction is possible, so pauses and the laser ramp are excluded;
		// TimeAttack derives its lose bar from this.
		if (canInteract) timeElapsed += Time.deltaTime;
		
		if (levelStarted) {
			if (levelManager.ActiveGameMode == GameMode.Arcade) {
				if (canDestroy) {
					// In Arcade, idle play fills the lose bar over 120 s, while burning pushes it
					// back faster as the combo grows.
					loseProgress += Time.deltaTime / 120f;
				}
				loseProgress -= burnProgress * Time.deltaTime * 0.1f * (1f + comboCount / 5f);
			}
			if (levelManager.ActiveGameMode == GameMode.TimeAttack) {
				// TimeAttack allows 180 seconds of interactive time in total.
				loseProgress = timeElapsed / 180f;
			}
			
			// Losing waits until no combo is pending, so a combo still being built or counted can
			// finish first.
			if (loseProgress >= 1f && countScoreTrigger == 0f && comboCount == 0 && levelStarted) {
				levelManager.LevelFinished(false);
			}
		} else if (!levelManager.ResultsShown) {
			// After a level ends, the bar drains at 3.5 per second until results are shown.
			loseProgress -= Time.deltaTime * 3.5f;
		}
		loseProgress = Mathf.Clamp01(loseProgress);
		BlackBars.progress = 1f - loseProgress;
		
		burnProgress = Mathf.Max(0f, Mathf.Min(intern_burnProgress, 1f));
		
		// For example, burn 1 with 20 burning cubes gives a shake of 0.15·2 = 0.3.
		mainCamera.SetShake(Mathf.Max(externalShake, intern_burnProgress * 0.15f * (1f + burningCubes / 20f)));
		glowBackLevelConst = Random.Range(0.4f, 0.5f) * burnProgress * Mathf.Min(1f, burningCubes / 20f);
		glowBackLevelConst = Mathf.Max(glowBackLevelConst, externalBackGlow_intern);
		// Cleared after use so the keep-the-maximum setters start again from 0 next frame.
		externalShake_intern = 0f;
		externalBackGlow_intern = 0f;
		
		// The burst threshold is 2 at combo 0 and drops by 1/7 per combo step, reaching its 0.5
		// floor from combo 11 onward; at combo 7 it is 1.
		if (intern_burnProgress >= (2f - Mathf.Min(1.5f, comboCount / 7f))) {
			//BURST!
			int prevCubes = burningCubes;
			// The loop runs over a copy, so changes to burningBlocks during Burn do not disturb
			// the iteration.
			List<BlockElement> cubeList = new List<BlockElement>(burningBlocks);
			Vector2 average = Vector2.zero;
			foreach (BlockElement element in cubeList) {
				average += element.Center;
				element.Burn();
			}
			Vector2 avg = average / cubeList.Count;
			// Uses the cube count captured before burning and the average block centre for the
			// hover text.
			UpdateComboScore(prevCubes, avg);
			
			//cleanup
			burningBlocks.Clear();
			burningCubes = 0;
			intern_burnProgress = 0f;
			
			// The burst glow is four times the current glow, capped at 2.5; above 1 the colour
			// moves from red toward white.
			glowBackLevelBurst = Mathf.Min(2.5f, glowBackLevelConst * 4f);
		}
		
		//Audio depending on burn
		AudioManager.SetLaserHum(burnProgress + frontGlowLevel * 6f, comboCount, burningCubes);
		
		//cubeClickStuff
		if (cubesCount != 0 && canDestroy) {
			// Fills in 4 seconds with no lasers active and in 8 seconds with lasers.
			countScoreTrigger += Time.deltaTime * 0.25f * (activeLasers.Count == 0 ? 1f : 0.5f);
		} else if (burnProgress > 0f) {
			// While blocks burn and destroying is blocked, the trigger drains at 1 per second
			// within 0..1.
			countScoreTrigger = Mathf.Clamp01(countScoreTrigger - Time.deltaTime);
		}
		
		//Modus: TimeAttack and Arcade, trigger for scoreballoon
		if (levelManager.ActiveGameMode == GameMode.Arcade && currentComboScore + score >= targetScore && cubesCount != 0) {
			countScoreTrigger += Time.deltaTime;
		}
		if (levelManager.ActiveGameMode == GameMode.TimeAttack && loseProgress >= 1f && cubesCount != 0) {
			countScoreTrigger += Time.deltaTime;
		}
		
		//actually counting scores now
		if (countScoreTrigger >= 1f || (!levelStarted && countScoreTrigger > 0f)) {
			CountComboScore();
			countScoreTrigger = 0f;
		}
		
		//Update texthUD
		if (textHideTimeout != 0f) {
			textHideTimeout -= Time.deltaTime;
			if (textHideTimeout < 0f) textHideTimeout = 0f;
			if (textHideTimeout == 0f && levelStarted) {
				textHUD.textMain.FadeOut(40f);
				textHUD.textLower.FadeOut(40f);
				textHUD.textUpper.FadeOut(40f);
				AudioManager.PlayTextHide(1);
			}
		}
		
		//Glass Progress
		AudioManager.SetTicking(countScoreTrigger);
		HUD_GlassProgress.Progress = countScoreTrigger;
		
		//BackGlow update
		if (frontGlowLevel > 0f) {
			// Front glow moves the sprite to z −8; otherwise it sits at z 10.
			glowBack.transform.position = new Vector3(glowBack.transform.position.x, glowBack.transform.position.y, -8f);
		} else {
			glowBack.transform.position = new Vector3(glowBack.transform.position.x, glowBack.transform.position.y, 10f);
		}
		
		float glowLevel = Mathf.Max(Mathf.Max(glowBackLevelConst, glowBackLevelBurst), frontGlowLevel);
		Color color = Color.Lerp(Color.red, Color.white, Mathf.Max(0f, glowLevel - 1f));
		// With front glow, the colour follows the current hue with a small random jitter instead
		// of the red-to-white ramp.
		if (frontGlowLevel > 0f) color = new HSBColor(hueProgress + Random.Range(-0.025f, 0.025f), 0.8f, 1f).ToColor();
		color.a = glowLevel;
		glowBack.SetColor(color);
		if (glowLevel == 0f) glowBack.gameObject.active = false;
		else glowBack.gameObject.active = true;
		// The burst glow decays at 3 per second, and by at most 0.2 per frame.
		glowBackLevelBurst = Mathf.Max(0f, glowBackLevelBurst - Mathf.Min(Time.deltaTime * 3f, 0.2f));
		
		//Dimming
		if (dimmed && dimLevel < 0.75f) {
			// Dimming reaches its 0.75 cap in 0.75 s; the ×4/3 below maps 0..0.75 onto the full
			// 0..1 blend.
			dimLevel = Mathf.Min(0.75f, dimLevel + Time.deltaTime);
		}
		if (!dimmed && dimLevel > 0f) {
			dimLevel = Mathf.Max(0f, dimLevel - Time.deltaTime);
		}
		dimFront.SetColor(Color.Lerp(Color.clear, new Color(0f, 0f, 0f, 0.75f), dimLevel * (4f / 3f)));
		if (dimLevel == 0f) dimFront.gameObject.active = false;
		else dimFront.gameObject.active = true;
		
		//LaserWidth
		if (lasersEnabled && intern_laserWidthMult < 1f) {
			intern_laserWidthMult += Time.deltaTime * 0.5f;
			// While ramping, the width flickers: it shows the current value with a probability
			// equal to that value, otherwise 0. At 0.3 it is visible in about 30% of frames.
			if (intern_laserWidthMult < 1f) laserWidthMult = (Random.Range(0f, 1f) < intern_laserWidthMult) ? intern_laserWidthMult : 0f;
			else laserWidthMult = 1f;
		} else if (!lasersEnabled) laserWidthMult = intern_laserWidthMult = 0f;
		
		//star count reset
		if (Star.starCount == 0) starCount = 0;
		
		
		//now to make this resolution-independent
		scoreTextObj.transform.position = new Vector3(
			-((Screen.width / (Screen.height * 0.1f)) - 2f), 
			scoreTextObj.transform.position.y, 
			scoreTextObj.transform.position.z);
	}
	
	private void Awake ()
	{
		// The instance and the lists must exist before ResetGame, which clears them.
		thisobj = this;
		
		levelManager = GetComponent<LevelManager>();
		
		//important misc initialisations
		burningCubes = 0;
		burningBlocks = new List<BlockElement>();
		activeLasers = new List<Laser>();
		fallingBlocks = new List<BlockElement>();
		levelLaserSources = new List<BlockElement>();
		levelLasers = new List<LaserPos>();
		lasersEnabled = false;
		
		//configure HUD elements
		scoreText = scoreTextObj.GetComponent<BeamText>();
		scoreText.SetColor(Color.gray);
		mainCamera = mainCameraObj.GetComponent<MainCamera>();
		textHUD = textHUDObj.GetComponent<TextHUD>();
		backCamera = backCameraObj.GetComponent<BackgroundCamera>();
		glowBack = glowBackObj.GetComponent<PackedSprite>();
		dimFront = dimFrontObj.GetComponent<PackedSprite>();
		hudGlass = hudGlassObj.GetComponent<PackedSprite>();
		reflectFlare = reflectFlareObj.GetComponent<PackedSprite>();
		textHUDcolorOverride = Color.clear;
		
		//now reset everything to zero
		ResetGame();
	}
	/// <summary>
	/// keepscore keeps both score and targetScore; LoadLevel adds each level's target onto
	/// targetScore, so kept targets accumulate across levels.
	/// </summary>
	public void ResetGame(bool keepscore = false)
	{
		burningCubes = 0;
		burningBlocks.Clear();
		activeLasers.Clear();
		burnProgress = 0f;
		intern_burnProgress = 0f;
		lasersEnabled = false;
		countScoreTrigger = 0f;
		paused = false;
		comboCount = 0;
		cubesCount = 0;
		levelStarted = false;
		fallingBlocks.Clear();
		levelLasers.Clear();
		levelLaserSources.Clear();
		if (!keepscore) {
			SetScore(0);
			targetScore = 0;
		}
	}
	
	public void OnApplicationPause (bool paused) {
		if (!paused) Pause();
	}
	
	/// <summary>
	/// Returning when lasers are off also makes a second call a no-op while paused. The upper line
	/// is hidden only for combos above 1, matching CountComboScore.
	/// </summary>
	public void Pause()
	{
		if (!lasersEnabled) return;
		DisableLasers();
		paused = true;
		dimmed = true;
		if (comboCount > 0) {
			if (comboCount > 1) textHUD.textUpper.FadeOut(40f);
			textHUD.textMain.FadeOut(40f);
			textHUD.textLower.FadeOut(40f);
		}
		GetComponent<MenuManager>().Screen_Paused();
	}
	/// <summary>
	/// Has no guard; EnableLasers ignores the call if lasers are already on.
	/// </summary>
	public void Resume ()
	{
		EnableLasers();
		paused = false;
		dimmed = false;
		if (comboCount > 0) {
			if (comboCount > 1) textHUD.textUpper.FadeIn(40f);
			textHUD.textMain.FadeIn(40f);
			textHUD.textLower.FadeIn(40f);
		}
	}
	
	/// <summary>
	/// Duplicate registrations are ignored, so cubes are counted once; the caller must unregister
	/// with the same cube count.
	/// </summary>
	public static void RegisterBurningBlock(BlockElement block, int cubes) 
	{
		if (!thisobj.burningBlocks.Contains(block)) {
			thisobj.burningBlocks.Add(block);
			thisobj.burningCubes += cubes;
		}
	}
	
	public static void UnregisterBurningBlock(BlockElement block, int cubes) 
	{
		if (thisobj.burningBlocks.Contains(block)) { 
			thisobj.burningBlocks.Remove(block); 
			thisobj.burningCubes -= cubes;
		}
	}
	
	public static void RegisterFallingBlock(BlockElement block)
	{
		if (!thisobj.fallingBlocks.Contains(block)) thisobj.fallingBlocks.Add(block);
	}
	public static void UnregisterFallingBlock(BlockElement block)
	{
		thisobj.fallingBlocks.Remove(block);
	}
	
	public static void AddActiveLaser(Laser l)
	{
		if (!thisobj.activeLasers.Contains(l)) thisobj.activeLasers.Add(l);
	}
	public static void RemoveActiveLaser(Laser l)
	{
		thisobj.activeLasers.Remove(l);
	}
	
	/// <summary>
	/// The result is clamped to the level's minScore, so currentLevel must already be set by
	/// LoadLevel.
	/// </summary>
	public static void UpdateScore(int change)
	{
		thisobj.UpdateScoreIntern(change);
	}
	private void SetScore (int val)
	{
		score = val;
		scoreText.SetText((score + currentComboScore).ToString());
		scoreText.FadeIn(20f);
		
		// The end-of-level checks apply only in Arcade during a started level, so the resets in
		// ResetGame never end a level.
		if (currentLevel != null && levelStarted) {
			if (levelManager.ActiveGameMode == GameMode.Arcade) {
				if (score >= targetScore) levelManager.LevelFinished(true);
				if (score < currentLevel.looseScore) levelManager.LevelFinished(false); 
			}
		}
	}
	private void UpdateScoreIntern(int change)
	{
		SetScore(Mathf.Max(score + change, currentLevel.minScore));
	}
	
	/// <summary>
	/// Adds a burst to the pending combo; the previous hover text is hidden so that only one is
	/// shown at a time.
	/// </summary>
	private void UpdateComboScore(int cubes, Vector2 textPos)
	{
		cubesCount += cubes;
		comboCount++;
		
		scoreText.SetText((score + currentComboScore).ToString());
		scoreText.FadeIn(20f);
		//hoverScoreText
		if (lastComboScoreTempHover != null) lastComboScoreTempHover.Hide();
		lastComboScoreTempHover = ((GameObject)Object.Instantiate(thisobj.temporaryHoverText_prefab)).GetComponent<TemporaryHoverText>();
		lastComboScoreTempHover.transform.localScale *= 1.5f;
		lastComboScoreTempHover.Show(textPos, currentComboScore.ToString(), Color.Lerp(Color.green, Color.gray, 0.25f), 40f, 3.5f);
		
		//fancy combo-word texthud
		string[] comboWords = {"DARK", "GLOOM", "GLOW", "FLICKER", "HALFLIGHT", "HALFLIGHT 2", "LIGHT", "SHINE", "GLARE", "DAZZLE", "FLASH", "LIGHTNING", "BLAZE", "BLINDING", "OVERLIGHT"};
		// The word index is combo − 2, capped at the last entry: combo 2 shows the first word, and
		// combo 16 or higher shows the last.
		if (comboCount > 1) BgText.EmitText(comboWords[Mathf.Min(comboCount - 2, comboWords.Length - 1)], Color.white);
	}
	private void CountComboScore ()
	{
		if (comboCount > 1) {
			textHUD.textUpper.SetText("COMBO " + comboCount + "X");
			textHUD.textUpper.FadeIn(20f);
		}
		textHUD.textMain.SetText("+" + currentComboScore);
		textHUD.textMain.FadeIn(20f);
		textHUD.textLower.SetText(cubesCount.ToString() + " * " + (9 + comboCount).ToString());
		textHUD.textLower.FadeIn(20f);
		
		// The score is captured before comboCount and cubesCount are zeroed, since
		// currentComboScore reads them. Zeroing first makes SetScore show the new total without a
		// pending combo.
		int countedScore = currentComboScore;
		
		AudioManager.PlayScoreCount(comboCount);
		
		//lightup
		HUD_GlassGlow.Flash(new HSBColor(Mathf.Repeat(hueProgress + 0.05f, 1f), 0.75f, 1f).ToColor(), 0.9f + comboCount * 0.1f, 2f);
		comboCount = cubesCount = 0;
		textHideTimeout = 2.5f;
		
		UpdateScore(countedScore);
	}
	
	public static int BrokenBlocks(int cubes)
	{
		// The loss is negScoreMult·cubes·10, negated and truncated toward zero; for example a
		// multiplier of 1.5 with 3 cubes gives −45.
		int scoreloss = (int)(-thisobj.currentLevel.negScoreMult * cubes * 10f);
		UpdateScore(scoreloss);
		HUD_GlassGlow.Flash(Color.red, cubes * 0.25f, 2f);
		return scoreloss;
	}	
	
	/// <summary>
	/// The cube size in pixels comes from 90% of the screen height. For 1920×1080 at height 10, the
	/// cube is 97 px, the full width fits 19 cubes, and the method returns 17.
	/// </summary>
	public static int MaxLevelWidth(int height, bool fullWidth)
	{
		int cubeSize = (int)(Screen.height * 0.9f / height);
		Debug.Log("Height: " + height);
		int screenCubes = (int)((fullWidth ? Screen.width : Screen.height * 1.25f) / cubeSize);
		return screenCubes - 2;
	}	
	/// <summary>
	/// Returns the smallest height whose maximum width fits the given width; taller fields give
	/// smaller cubes and so more columns.
	/// </summary>
	public static int LevelHeightForWidth(int width, bool fullWidth)
	{
		int height = 0;
		while (true) {
			int maxWidth = MaxLevelWidth(++height, fullWidth);
			if (maxWidth >= width) return height;
		}
	}
	
	public static void StartLevel(LevelInfo level)
	{
		thisobj.StartCoroutine(thisobj.LoadLevel(level));
	}
	
	private IEnumerator LoadLevel(LevelInfo level)
	{
		//start gameplay
		currentLevel = level;
		timeElapsed = 0f;
		paused = false;
		// Adds to the existing target, so targets kept by ResetGame(true) build up from level to
		// level.
		targetScore += level.targetScore;
		
		//initialize HUD
		if (levelManager.ActiveGameMode != GameMode.Zen) {
			textHUD.textUpper.SetText(level.levelName);
			textHUD.textMain.SetText("LEVEL " + level.levelNumber);
			if (levelManager.ActiveGameMode == GameMode.TimeAttack)
				textHUD.textLower.SetText("TIME ATTACK!");
			else {
				// The level's own goal text is used if present; otherwise the text names the
				// cumulative target.
				if (level.levelGoal != string.Empty)
					textHUD.textLower.SetText(level.levelGoal);
				else
					textHUD.textLower.SetText("REACH " + targetScore);
			}
			textHUD.textUpper.FadeIn(20f);
			textHUD.textMain.FadeIn(20f);
			textHUD.textLower.FadeIn(20f);
		}
		
		//configure field
		int maxBlockHeight = BlockShapes.MaxBlockHeight(level.blocks);
		int maxLevelWidth = MaxLevelWidth(level.levelHeight, level.levelFullWidth);
		blocksHeight = level.levelHeight;
		mainCamera.SetSize(level.levelHeight / 2f);
		
		if (levelManager.ActiveGameMode == GameMode.Zen) mainCamera.SetBottom(-2);
		else mainCamera.SetBottom(0);
		
		while (fallingBlocks.Count > 0) yield return new WaitForFixedUpdate();
		
		//instantiate floor
		if (floor == null) floor = ((GameObject)Object.Instantiate(floor_prefab)).GetComponent<Floor>();
		floor.transform.position = new Vector3(0f, -2.5f, 0f);
		floor.transform.localScale = new Vector3(maxLevelWidth, 4f, 1f);
		
		//instantiate blockgenerator
		blockgen = ((GameObject)Object.Instantiate(blockGenerator_prefab)).GetComponent<BlockGenerator>();
		for (int i = 0; i < level.blocks.Count; i++)
		{
			if (level.blocks[i].autoVariations) blockgen.AddBlockVariations(level.blocks[i].shape, level.blockWeight[i]);
			else blockgen.AddBlockShape(level.blocks[i].shape, level.blockWeight[i]);
		}
		blockgen.blockModifiers = level.blockModifiers;
		blockgen.Setup(maxLevelWidth, maxBlockHeight);
		// Centres the generator's columns on x = 0 and places it twice the tallest block's height
		// above the field.
		blockgen.transform.position = new Vector3(maxLevelWidth / -2f + 0.5f, level.levelHeight + maxBlockHeight * 2f, 0f);
		if (level.useGenerator) blockgen.StartGeneration();
		
		
		//setup laser position
		foreach (LaserPos laserinfo in level.lasers)
		{
			levelLasers.Add (laserinfo);
		}
		
		// Blocks fall with a 0.25 delay during play and 0.05 after EndLevel.
		fallDelay = 0.25f;
		// Zen mode skips the intro and enables no lasers here; the level starts immediately.
		if (levelManager.ActiveGameMode != GameMode.Zen) {
			//wait a few seconds, for great effect
			yield return new WaitForSeconds(4f);
			//time to fade out the old HUD, and start the ready-ping-pong
			textHUD.textLower.FadeOut(20f);
			textHUD.textUpper.FadeOut(20f);
			textHUD.textMain.SetText("READY?");
			textHUD.textMain.FadeIn(20f);
			//wait some time - and check if blocks are falling. if there are falling blocks, we were too fast - or something is stuck, thus ensure that the block-count
			//will allways be low, even when blocks fall. a total of ~1.5 second will be enough to fully ensure that all blocks have come to rest
			yield return new WaitForSeconds(1.5f);
			// Lasers are enabled only after ten fixed steps in a row with no falling block; any
			// falling block restarts the count.
			int blockTimeout = 10; //count down from a few frames
			while (blockTimeout > 0) {
				if (fallingBlocks.Count > 0) blockTimeout = 10;
				else blockTimeout--;
				yield return new WaitForFixedUpdate();
			}		
			EnableLasers();
			textHUD.textMain.SetText("GO!");
			textHUD.textMain.FadeIn(20f);
			yield return new WaitForSeconds(1f);
			//and let the level go
			textHUD.textMain.FadeOut(20f);
		}
		levelStarted = true;
	}
	
	/// <summary>
	/// keepBlocks keeps the floor, but the generator is always removed, so blockgen must exist from
	/// LoadLevel.
	/// </summary>
	public void EndLevel(bool keepBlocks)
	{
		fallDelay = 0.05f;
		levelStarted = false;
		burningBlocks.Clear();
		fallingBlocks.Clear();
		if (!keepBlocks) floor.RemoveFloor();
		blockgen.Remove();
		if (lasersEnabled) DisableLasers();
		levelLasers.Clear();
		levelLaserSources.Clear();
		dimmed = false;
	}
	
	public static void EnableLevelLasers()
	{
		thisobj.EnableLasers();
	}
	
	public static void DisableLevelLasers()
	{
		thisobj.DisableLasers();
	}
	
	/// <summary>
	/// The guard stops duplicate sources from being created. blockgen must already exist.
	/// </summary>
	public void EnableLasers()
	{
		if (lasersEnabled) return;
		lasersEnabled = true;
		AudioManager.PlayLaserPowerUp();
		foreach (LaserPos laserinfo in levelLasers)
		{
			levelLaserSources.Add(blockgen.CreateLaserSource(laserinfo.height, laserinfo.left));
		}
	}
	/// <summary>
	/// Has no guard and plays the power-down sound on every call; EndLevel checks lasersEnabled
	/// first.
	/// </summary>
	public void DisableLasers()
	{
		lasersEnabled = false;
		AudioManager.PlayLaserPowerDown();
		foreach (BlockElement element in levelLaserSources)
		{
			element.SilentDestroy();
		}
		levelLaserSources.Clear();
	}
	
	private void SetBgColor (float hue)
	{
		hudGlass.SetColor(new HSBColor(hue, 1f, 1f).ToColor());
		backCamera.SetColor(Color.Lerp(new HSBColor(hue, 0.5f, 0.1f).ToColor(), new HSBColor(hue, 0.5f, 0.05f).ToColor(), BgText.highlight));
		if (MenuManager.backgroundMode != BackgroundMode.None) {
			float backgroundSaturation = (MenuManager.backgroundMode == BackgroundMode.Dark ? 0.25f : 1f);
			backCamera.GetComponent<ParticleSystem>().startColor = new HSBColor(hue, 0.2f, Random.Range(0.2f, 0.4f), backgroundSaturation).ToColor();
			largeHalo.GetComponent<ParticleSystem>().startColor = new HSBColor(hue, 1f, 0.75f, backgroundSaturation).ToColor();
			backCamera.GetComponent<ParticleSystem>().enableEmission = true;
			largeHalo.GetComponent<ParticleSystem>().enableEmission = true;
		} else {
			backCamera.GetComponent<ParticleSystem>().enableEmission = false;
			largeHalo.GetComponent<ParticleSystem>().enableEmission = false;
		}
		
		reflectFlare.SetColor(new HSBColor(hue, 1f, 1f).ToColor());
		HUD_GlassProgress.SetColor(new HSBColor(Mathf.Repeat(hueProgress + 0.05f, 1f), 0.6f, 0.8f).ToColor());
		
		//adaptive colorscale, because back is white
		float colAlpha;
		// The HUD shadow alpha is 1 at trigger 0, reaches 0 by 0.2 and stays 0 until 0.85, then is
		// back at 1 by 1.05; for example a trigger of 0.1 gives 0.5.
		if (countScoreTrigger < 0.5f) colAlpha = 1f - Mathf.Clamp01(countScoreTrigger * 5f);
		else colAlpha = Mathf.Clamp01((countScoreTrigger - 0.85f) * 5f);
		if (Star.starCount > 0 && levelStarted) colAlpha = 0f;
		colAlpha = Mathf.Max(colAlpha, 0.05f);
		textHUD.shadowAlphaSecondary = colAlpha;
		
		Color HUDcolor = new HSBColor(Mathf.Repeat(hue + 0.1f, 1f), 0.75f, 1f, 1f).ToColor();
		// Color.clear, set in Awake, means no override.
		if (textHUDcolorOverride != Color.clear) HUDcolor = textHUDcolorOverride;
		textHUD.textLower.SetColor(HUDcolor);
		textHUD.textMain.SetColor(HUDcolor);
		textHUD.textUpper.SetColor(HUDcolor);
	}
	
	/// <summary>
	/// Called by the blocks, when clicked.
	/// </summary>
	public static void BlockClicked()
	{
		if (canDestroy) thisobj.loseProgress += 0.02f;
	}
	
	/// <summary>
	/// The hover shows the running total for the chain, while only the current star's value is
	/// scored. For the third star (starCount 2) it shows 100+125+150 = 375 but adds 150; it returns
	/// the index before the increment.
	/// </summary>
	public static int StarDestroyed(Star star)
	{
		if (lastStarTempHover != null) lastStarTempHover.Hide();
		int starScore = 0;
		for (int i = 0; i <= thisobj.starCount; i++) {
			starScore += 100 + i * 25;
		}
		lastStarTempHover = ((GameObject)Object.Instantiate(thisobj.temporaryHoverText_prefab)).GetComponent<TemporaryHoverText>();
		lastStarTempHover.Show(star.transform.position, starScore.ToString(), Color.yellow, 40f, 2f);
		UpdateScore(100 + thisobj.starCount * 25);
		return thisobj.starCount++;
	}
}
