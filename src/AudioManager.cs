/*
 * Plays the game's sounds through one instance that Awake stores in a static field, so Awake must
 * run before any static Play or Set call. Awake adds one AudioSource per effect to this object.
 * The looping laser hum and ticking start at pitch zero and are only heard once SetLaserHum or
 * SetTicking raises their pitch. Effect volume goes through the global AudioListener volume, while
 * the music source ignores the listener, so the two settings stay independent. Both settings are
 * saved to PlayerPrefs.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	private const string keyVolSFX = "SETTING_volSFX";
	private const string keyVolMUS = "SETTING_volMUS";

	private static AudioManager thisobj;

	private float volSFX;
	public float volumeSFX{
		get { return volSFX; }
		// Clamps the value to 0..1, saves it and applies it as the global listener volume; music
		// is exempt because Start sets ignoreListenerVolume.
		set { PlayerPrefs.SetFloat(keyVolSFX, volSFX = Mathf.Clamp01(value)); AudioListener.volume = volSFX; }
	}

	private float volMUS;
	public float volumeMUS{
		get { return volMUS; }
		// Affects only sourceMUS. The value is clamped to 0..1 and saved on every set.
		set { PlayerPrefs.SetFloat(keyVolMUS, volMUS = Mathf.Clamp01(value)); sourceMUS.volume = volMUS; }
	}
	public AudioSource sourceMUS;

	public AudioClip laserHum_clip;
	public AudioClip scoreCount_clip;
	public AudioClip textHide_clip;
	public AudioClip laserPowerUp_clip;
	public AudioClip laserPowerDown_clip;
	public AudioClip menuClick_clip;
	public AudioClip ticking_clip;
	public AudioClip ricochet_clip;
	public AudioClip buzzer_clip;

	/// <summary>
	/// Number of stacked power-up and power-down sources; each Play call triggers all of them
	/// together.
	/// </summary>
	private static int LASER_POWER_COUNT = 1;
	private AudioSource laserHum;
	private AudioSource scoreCount;
	private AudioSource textHide;
	private AudioSource menuClick;
	private AudioSource ticking;
	private AudioSource ricochet;
	private AudioSource buzzer;
	private AudioSource[] laserPowerUp;
	private AudioSource[] laserPowerDown;

	private AudioClipPitch laserHum_FLASH;
	private AudioClipPitch ticking_FLASH;

	void Awake () {
		thisobj = this;

		ticking = gameObject.AddComponent<AudioSource>();
		ticking.clip = ticking_clip;
		ticking.priority = 10;
		ticking.bypassEffects = true;
		ticking.loop = true;
		ticking.volume = 1;
		// Pitch 0 keeps the looping clip running but silent until SetTicking raises it.
		ticking.pitch = 0;
			ticking.Play();

		laserHum = gameObject.AddComponent<AudioSource>();
		laserHum.clip = laserHum_clip;
		laserHum.priority = 10;
		laserHum.bypassEffects = true;
		laserHum.loop = true;
		laserHum.volume = 1;
		laserHum.pitch = 0;
			laserHum.Play();
		
		scoreCount = gameObject.AddComponent<AudioSource>();
		scoreCount.clip = scoreCount_clip;
		scoreCount.priority = 10;
		scoreCount.bypassEffects = true;
		scoreCount.playOnAwake = false;

		textHide = gameObject.AddComponent<AudioSource>();
		textHide.clip = textHide_clip;
		textHide.priority = 10;
		textHide.bypassEffects = true;
		textHide.playOnAwake = false;

		menuClick = gameObject.AddComponent<AudioSource>();
		menuClick.clip = menuClick_clip;
		menuClick.priority = 20;
		menuClick.bypassEffects = true;
		menuClick.playOnAwake = false;

		ricochet = gameObject.AddComponent<AudioSource>();
		ricochet.clip = ricochet_clip;
		ricochet.playOnAwake = false;

		buzzer = gameObject.AddComponent<AudioSource>();
		buzzer.clip = buzzer_clip;
		buzzer.playOnAwake = false;

		laserPowerUp = new AudioSource[LASER_POWER_COUNT];
		laserPowerDown = new AudioSource[LASER_POWER_COUNT];
		for (int i = 0; i < LASER_POWER_COUNT; i++){
			laserPowerUp[i] = gameObject.AddComponent<AudioSource>();
			laserPowerUp[i].clip = laserPowerUp_clip;
			laserPowerUp[i].playOnAwake = false;
			laserPowerUp[i].bypassEffects = true;
			
			laserPowerDown[i] = gameObject.AddComponent<AudioSource>();
			laserPowerDown[i].clip = laserPowerDown_clip;
			laserPowerDown[i].playOnAwake = false;
			laserPowerDown[i].bypassEffects = true;
		}
	}

	/// <summary>
	/// Stored volumes are read after Awake, with defaults of 1 for effects and 0.4 for music;
	/// setting the properties writes them back.
	/// </summary>
	void Start(){
		sourceMUS.ignoreListenerVolume = true;
		sourceMUS.Play();
		volumeSFX = PlayerPrefs.GetFloat(keyVolSFX, 1);
		volumeMUS = PlayerPrefs.GetFloat(keyVolMUS, 0.4f);
	}
	void Update(){
		// Music pitch follows time scale only loosely: at timeScale 0.5 the pitch is 0.5^0.1 ≈
		// 0.93.
		thisobj.sourceMUS.pitch = Mathf.Pow(Time.timeScale, 0.1f);
	}
	public static void PlayLaserPowerDown(){
		for (int i = 0; i < LASER_POWER_COUNT; i++){
			thisobj.laserPowerDown[i].Play();
		}
	}
	public static void PlayLaserPowerUp(){
		for (int i = 0; i < LASER_POWER_COUNT; i++){
			thisobj.laserPowerUp[i].Play();
		}
	}
	public static void PlayScoreCount(int comboCount){
		// Each combo step raises pitch by 5%: combo 1 plays at 1.0 and combo 5 at 1.2.
		thisobj.scoreCount.pitch = 1 + (comboCount - 1) * 0.05f;
		thisobj.scoreCount.Play ();
	}
	public static void PlayTextHide(int comboCount){
		thisobj.textHide.pitch = 1.2f + (comboCount - 1) * 0.05f;
		thisobj.textHide.Play ();
	}
	public static void SetLaserHum(float burnProgress, int comboCount, int burningCubes){
		// Pitch is scaled by burn progress, so it is 0 (silent) at progress 0; 3 burning cubes,
		// combo 2 and progress 1 give 0.75 + 0.2 + 0.2 = 1.15.
		float pitch = (0.75f + burningCubes / 15f + comboCount * .1f) * burnProgress;
		if (!thisobj.laserHum.isPlaying){
			thisobj.laserHum.Play ();
		}
		thisobj.laserHum.pitch = pitch;
	}
	public static void PlayMenuClick(){
		thisobj.menuClick.pitch = Random.Range (0.8f, 1.4f);
		thisobj.menuClick.Play ();
	}
	public static void SetTicking(float timeoutProgress){
		float pitch;
		// Three bands: silent at 0.05 or below, normal pitch up to 0.6, then rising linearly to
		// 1.88 at progress 1.
		if (timeoutProgress > 0.6f){
			pitch = 1 + (timeoutProgress - 0.6f) * 2.2f;
		}else if (timeoutProgress > 0.05f){
			pitch = 1;
		}else{
			pitch = 0;
		}
		thisobj.ticking.pitch = pitch;
	}
	public static void Ricochet(){
		thisobj.ricochet.pitch = Random.Range(0.9f, 1.1f);
		thisobj.ricochet.Play ();
	}
	public static void Buzzer(){
		thisobj.buzzer.Play ();
	}
}
