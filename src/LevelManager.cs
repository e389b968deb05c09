/*
 * Drives the level flow: starting a game in the active mode, running a level, and playing the end
 * sequence after a level finishes. LevelFinished picks a coroutine by mode: Arcade goes to
 * NextLevel on a win or GameOver on a loss, and TimeAttack goes to TimeAttackEnd. Each sequence
 * sets ResultsShown while it runs, waits three frames, fills the three HUD lines and fades them in
 * and out. NextLevel then resets the game and runs the following arcade level, while the other two
 * end the game and open a menu screen.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour {
	public Transform mainCameraObj, barMainTextObj;
	public AudioSource levelComplete;

	private BeamText barMainText;
	private MainCamera mainCamera;
	private GameManager gameManager;
	private MenuManager menuManager;

	const string strSavePrefix = "LEVELSAVE_";
	const string strLastLevel = "LASTLEVEL_";

	/// <summary>
	/// Saved per game mode in PlayerPrefs under the prefix, the last-level tag and the mode name;
	/// it reads 0 if nothing is stored.
	/// </summary>
	public int LatestLevel {
		get {
			return PlayerPrefs.GetInt(strSavePrefix + strLastLevel + ActiveGameMode.ToString(), 0);
		}
		set {
			PlayerPrefs.SetInt(strSavePrefix + strLastLevel + ActiveGameMode.ToString(), value);
		}
	}
	
	public GameMode ActiveGameMode { get; set; }

	public int ActiveLevel { get; private set; }

	public bool ResultsShown { get; private set; }

	void Awake() {
		barMainText = barMainTextObj.GetComponent<BeamText>();
		mainCamera = mainCameraObj.GetComponent<MainCamera>();
		gameManager = GetComponent<GameManager>();
		menuManager = GetComponent<MenuManager>();
	}
	
#region Levels control flow
	/// <summary>
	/// level is 1-based here and converted to the 0-based index RunLevel and the level table use.
	/// </summary>
	public void StartGame(int level = 1) {
		mainCamera.SetBarRatio(0.1f);
		barMainText.FadeOut(40);

		RunLevel(level-1, ActiveGameMode);
	}

	private void RunLevel(int level, GameMode mode) {
		ActiveLevel = level;
		// Stored as level + 1 so the saved value is back on the 1-based numbering StartGame takes.
		LatestLevel = level + 1;

		// TimeAttack reads the same arcade table as Arcade, and Tutorial ignores the index.
		switch (mode) {
		case GameMode.Tutorial:
			GameManager.StartLevel(TutorialLevel());
			break;
		case GameMode.Arcade:
			GameManager.StartLevel(new LevelInfo(Levels.arcade[level]));
			break;
		case GameMode.TimeAttack:
			GameManager.StartLevel(new LevelInfo(Levels.arcade[level]));
			break;
		}
	}

	private LevelInfo TutorialLevel() {
		var tutorial = new LevelInfo();
		tutorial.levelFullWidth = true;
		tutorial.levelGoal = "TUTORIAL";
		tutorial.levelName = string.Empty;
		tutorial.levelHeight = GameManager.LevelHeightForWidth(19, true);
		tutorial.levelNumber = 0;

		tutorial.useGenerator = false;
		tutorial.targetScore = 10000;
		return tutorial;
	}
	
	/// <summary>
	/// Restores the menu camera framing and bar text before ending the level and resetting without
	/// the true flag.
	/// </summary>
	public void EndGame() {
		mainCamera.SetBarRatio(0.2f);
		mainCamera.SetSize(8);
		mainCamera.SetBottom(0);

		barMainText.FadeIn(40);
		gameManager.EndLevel(false);
		gameManager.ResetGame(false);
	}

	public void LevelFinished(bool won) {
		// Only Arcade and TimeAttack react here; any other mode starts no end sequence.
		switch (ActiveGameMode) {
		case GameMode.Arcade:
			if (won) {
				StartCoroutine(NextLevel());
			} else {
				StartCoroutine(GameOver());
			}
			break;
		case GameMode.TimeAttack:
			StartCoroutine(TimeAttackEnd());
			break;
		}
	}
#endregion

#region Level Winning/Losing behavior
	IEnumerator GameOver() {
		ResultsShown = true;
		// Captured before EndGame so the display shows the value at the moment the level ended.
		int score = gameManager.score;
		EndGame();
		
		int i = 0;

		// Waits three frames before the HUD text is changed.
		while (i < 3) {
			yield return new WaitForEndOfFrame();
			i++;
		}
		
		gameManager.dimmed = true;
		gameManager.textHUD.textUpper.SetText("POWER LOST");
		gameManager.textHUD.textMain.SetText("GAME OVER");
		gameManager.textHUD.textLower.SetText("SCORE: " + score.ToString());
		
		gameManager.textHUD.textMain.FadeIn(40);
		gameManager.textHUD.textLower.FadeIn(40);
		gameManager.textHUD.textUpper.FadeIn(40);
		
		yield return new WaitForSeconds(4);
		
		gameManager.dimmed = false;
		gameManager.textHUD.textLower.FadeOut(50);
		gameManager.textHUD.textMain.FadeOut(50);
		gameManager.textHUD.textUpper.FadeOut(50);

		ResultsShown = false;

		AudioManager.PlayTextHide(1);

		menuManager.Screen_StartGame();
	}

	IEnumerator TimeAttackEnd() {
		ResultsShown = true;
		int finalScore = gameManager.score;

		EndGame();
		int i = 0;
		
		while (i < 3) {
			yield return new WaitForEndOfFrame();
			i++;
		}
			
		gameManager.textHUD.textUpper.SetText("********");
		gameManager.textHUD.textMain.SetText("TIME UP!");
		gameManager.textHUD.textLower.SetText("SCORE: " + finalScore.ToString());
		
		gameManager.textHUD.textMain.FadeIn(40);
		gameManager.textHUD.textLower.FadeIn(40);
		gameManager.textHUD.textUpper.FadeIn(40);

		float speedModifier = 4, maxGlow = 0.85f;
		bool recordShown = false;

		// ang sweeps to 4π at deltaTime times speedModifier, so abs(sin) gives four glow pulses
		// that slow and dim: speed 4 then 3, 2 and 1 per π, about 0.8, 1.0, 1.6 and 3.1 seconds,
		// roughly 6.5 in all.
		for (float ang = 0; ang < Mathf.PI*4; ang += Time.deltaTime*speedModifier) {
			if (ang > Mathf.PI) {
				speedModifier = 3.0f;
				maxGlow = 0.65f;
			}

			if (ang > Mathf.PI*2) {
				speedModifier = 2;
				maxGlow = 0.5f;
			}
			
			// Runs once, just past 3π; the old high is read before the set call so it can still be
			// shown, and a true result is shown as a new record.
			if (ang > Mathf.PI*3 && !recordShown) {
				recordShown = true;
				int previousHigh = Progress.GetTimeAttackHighscore(ActiveLevel);
				if (Progress.SetTimeAttackHighscore(ActiveLevel, finalScore)) {
					gameManager.textHUD.textUpper.SetText("NEW RECORD!");
					gameManager.textHUD.textLower.SetText("OLD HIGH: " + previousHigh);
					GameManager.textHUDcolorOverride = Color.Lerp(Color.green, Color.gray, .25f);
					levelComplete.Play();
				} else {
					gameManager.textHUD.textUpper.SetText("SCORE TOO LOW");
					gameManager.textHUD.textLower.SetText("HIGHSCORE: " + previousHigh);
					GameManager.textHUDcolorOverride = Color.Lerp(Color.red, Color.gray, .25f);
					AudioManager.Buzzer();
				}
				gameManager.textHUD.textMain.SetText(finalScore.ToString());
				gameManager.textHUD.textMain.FadeIn(40);
				gameManager.textHUD.textLower.FadeIn(40);
				gameManager.textHUD.textUpper.FadeIn(40);
			}
			
			if (ang > Mathf.PI*3) {
				speedModifier = 1;
				maxGlow = 0.35f;
			}
			
			gameManager.frontGlowLevel = Mathf.Abs((Mathf.Sin(ang))*maxGlow);
			yield return new WaitForEndOfFrame();
		}
		
		yield return new WaitForSeconds(3);
		gameManager.frontGlowLevel = 0;
		gameManager.textHUD.textLower.FadeOut(50);
		gameManager.textHUD.textMain.FadeOut(50);
		gameManager.textHUD.textUpper.FadeOut(50);

		AudioManager.PlayTextHide(1);
		ResultsShown = false;
		
		yield return new WaitForSeconds(0.5f);
		// The color override is cleared only after the fade-out, so the text keeps its tint while
		// fading.
		GameManager.textHUDcolorOverride = Color.clear;
		gameManager.ResetGame(false);
		menuManager.Screen_LevelSelect();
	}
	
	IEnumerator NextLevel() {
		ResultsShown = true;
		// Only the level ends here, not the game, so the camera keeps its in-game framing for the
		// next level.
		gameManager.EndLevel(false);
		
		int i = 0;
		
		while (i < 3) {
			yield return new WaitForEndOfFrame();
			i++;
		}

		gameManager.textHUD.textUpper.SetText("********");
		gameManager.textHUD.textMain.SetText("LEVEL");
		gameManager.textHUD.textLower.SetText("COMPLETE!");

		gameManager.textHUD.textMain.FadeIn(40);
		gameManager.textHUD.textLower.FadeIn(40);
		gameManager.textHUD.textUpper.FadeIn(40);
		
		float speedModifier = 4, maxGlow = 0.85f;
		bool timeBonusShown = false;

		for (float ang = 0; ang < Mathf.PI*4; ang += Time.deltaTime*speedModifier) {
			if (ang > Mathf.PI) {
				speedModifier = 3.0f;
				maxGlow = 0.65f;
			}
			
			if (ang > Mathf.PI*2) {
				speedModifier = 2;
				maxGlow = 0.5f;
			}
			
			// Shown once, halfway through the third pulse. The bonus is targetScore^1.5 over whole
			// seconds, rounded down to hundreds: target 10000 at 120 s gives 1000000 / 120 = 8333,
			// then 8300.
			if (ang > Mathf.PI*2.5f && !timeBonusShown) {
				timeBonusShown = true;
				int secondsElapsed = (int) gameManager.timeElapsed;
				int timeBonus = (int)(Mathf.Pow(gameManager.currentLevel.targetScore, 1.5f) / secondsElapsed);

				timeBonus /= 100;
				timeBonus *= 100;

				// The bonus is added both to the running target and to the score.
				gameManager.targetScore += timeBonus;
				GameManager.UpdateScore(timeBonus);

				gameManager.textHUD.textUpper.SetText("TIME BONUS");
				gameManager.textHUD.textMain.SetText(timeBonus.ToString());
				gameManager.textHUD.textLower.SetText(
					"PLAY TIME: " + (secondsElapsed/60).ToString() + ":" + (secondsElapsed%60).ToString("00"));
				
				gameManager.textHUD.textMain.FadeIn(40);
				gameManager.textHUD.textLower.FadeIn(40);
				gameManager.textHUD.textUpper.FadeIn(40);
			}
			
			if (ang > Mathf.PI*3) {
				speedModifier = 1;
				maxGlow = 0.35f;
			}

			gameManager.frontGlowLevel = Mathf.Abs((Mathf.Sin(ang))*maxGlow);
			yield return new WaitForEndOfFrame();
		}
		
		gameManager.frontGlowLevel = 0;
		gameManager.textHUD.textLower.FadeOut(50);
		gameManager.textHUD.textMain.FadeOut(50);
		gameManager.textHUD.textUpper.FadeOut(50);

		AudioManager.PlayTextHide(1);
		ResultsShown = false;
		
		yield return new WaitForSeconds(0.5f);
		levelComplete.Play();
		gameManager.ResetGame(true);
		// Wraps after the last table entry back to index 0.
		RunLevel((ActiveLevel+1) % Levels.arcade.Length, ActiveGameMode);
	}
#endregion
}
