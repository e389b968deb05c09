/*
 * Fades a credits panel in and out. The static Show call goes to the instance stored in Awake.
 * That instance sets the show flag, reactivates the object when showing, and fades every credit
 * text in or out by 40. Each Update moves showProgress toward 1 or 0, which drives the avatar's
 * alpha, its slide back from an offset position and the bio text's alpha. When the panel is hidden
 * and the fade has reached zero, the object deactivates itself. Start colours the texts and then
 * requests hiding, so the panel begins closed.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
	private static Credits thisobj;

	private enum CreditText {
		createdBy,
		font,
		fontDesc,
		jalvaria,
		music,
		musicDesc,
		seltaDor,
		web,
		/// <summary>
		/// TERMINATOR is not a text but the entry count that sizes btext, so any new entry goes
		/// before it and needs a matching Find in Awake.
		/// </summary>
		TERMINATOR
	};

	private bool show;
	private float showProgress;

	private PackedSprite avatar;
	private Vector3 avatarPos;
	private Vector3 avatarPosOff;

	private TextMesh shortBio;

	private BeamText[] btext;

	private void Awake() {
		thisobj = this;
		show = false;
		showProgress = 0;

		btext = new BeamText[(int)CreditText.TERMINATOR];
		avatar = transform.Find("Avatar").GetComponent<PackedSprite>();

		avatarPos = avatar.transform.position;
		// This is the hidden position, 5 units to the right. Update lerps from here to avatarPos,
		// so at showProgress 0.5 the avatar sits 2.5 units right of its start.
		avatarPosOff = new Vector3(avatarPos.x + 5, avatarPos.y, avatarPos.z);

		btext[(int)CreditText.createdBy] = transform.Find("CreatedBy").GetComponent<BeamText>();
		btext[(int)CreditText.font] = transform.Find("Font").GetComponent<BeamText>();
		btext[(int)CreditText.fontDesc] = transform.Find("FontDesc").GetComponent<BeamText>();
		btext[(int)CreditText.jalvaria] = transform.Find("Jalvaria").GetComponent<BeamText>();
		btext[(int)CreditText.music] = transform.Find("Music").GetComponent<BeamText>();
		btext[(int)CreditText.musicDesc] = transform.Find("MusicDesc").GetComponent<BeamText>();
		btext[(int)CreditText.seltaDor] = transform.Find("SeltaDor").GetComponent<BeamText>();
		btext[(int)CreditText.web] = transform.Find("Web").GetComponent<BeamText>();
		shortBio = transform.Find("ShortBio").GetComponent<TextMesh>();
	}

	private void Start() {
		btext[(int)CreditText.createdBy].SetColor(Color.Lerp(Color.yellow, Color.gray, 0.7f));
		btext[(int)CreditText.seltaDor].SetColor(Color.Lerp(Color.yellow, Color.gray, 0.7f));
		btext[(int)CreditText.web].SetColor(Color.Lerp(Color.blue, Color.red, 0.75f));
		btext[(int)CreditText.font].SetColor(Color.Lerp(Color.cyan, Color.gray, 0.5f));
		btext[(int)CreditText.fontDesc].SetColor(Color.Lerp(Color.green, Color.gray, 0.5f));
		btext[(int)CreditText.music].SetColor(Color.Lerp(Color.cyan, Color.gray, 0.5f));
		btext[(int)CreditText.musicDesc].SetColor(Color.Lerp(Color.green, Color.gray, 0.5f));
		ShowIntern(false);
	}
	
	private void Update() {
		if (show) {
			// At 5 per second a full fade takes 0.2 s. The clamp below keeps the value inside 0..1
			// when a frame's step overshoots.
			showProgress += Time.deltaTime * 5;
		}
		else {
			showProgress -= Time.deltaTime * 5;
		}
		showProgress = Mathf.Clamp01(showProgress);

		avatar.SetColor(new Color(1, 1, 1, showProgress));
		avatar.transform.position = Vector3.Lerp(avatarPosOff, avatarPos, showProgress);
		shortBio.renderer.material.color = new Color(1,1,1,showProgress);

		// Deactivation waits for exactly 0, which the clamp makes reachable. After this, Update
		// stops running until Show(true) reactivates the object through ShowIntern.
		if (!show && showProgress == 0) {
			gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// This depends on thisobj from Awake, so calling it before any Credits has woken throws a
	/// NullReferenceException.
	/// </summary>
	public static void Show(bool show) {
		thisobj.ShowIntern(show);
	}

	private void ShowIntern(bool show) {
		this.show = show;

		if (show) {
			gameObject.SetActiveRecursively(true);
		}

		foreach (BeamText b in btext) {
			if (show) {
				b.FadeIn(40);
			}
			else {
				b.FadeOut(40);
			}
		}
	}
}
