/*
 * Fades a shadow behind the three beam texts. Its alpha is its starting alpha scaled by the
 * smallest of three limits: the most settled text, how little burn progress or background
 * highlight there is, and shadowAlphaSecondary. At zero the shadow object is deactivated.
 */
using UnityEngine;

public class TextHUD : MonoBehaviour {
	public BeamText textUpper;
	public BeamText textMain;
	public BeamText textLower;

	private PackedSprite shadow;
	private float shadowAlpha;
	private float alphaLevel;
	public float shadowAlphaSecondary;

	void Awake(){
		textUpper = transform.Find ("UpperText").GetComponent<BeamText> ();
		textMain = transform.Find ("MainText").GetComponent<BeamText> ();
		textLower = transform.Find ("LowerText").GetComponent<BeamText> ();
		shadow = transform.Find ("Shadow").GetComponent<PackedSprite>();
		shadowAlpha = shadow.Color.a;

		textUpper.SetColor (Color.Lerp (Color.yellow, Color.red, 0.5f));
		textMain.SetColor (Color.Lerp (Color.yellow, Color.red, 0.5f));
		textLower.SetColor (Color.Lerp (Color.yellow, Color.red, 0.5f));
	}
	void Update () {
		// Uses the smallest shakeLerp, so one settled text is enough to show the shadow; for
		// example, values 1, 0.2 and 1 give 0.8.
		alphaLevel = 1 - Mathf.Min (textUpper.shakeLerp, Mathf.Min (textMain.shakeLerp, textLower.shakeLerp));
		alphaLevel = Mathf.Min (alphaLevel, 1 - Mathf.Max(GameManager.burnProgress, BgText.highlight));
		alphaLevel = Mathf.Min (alphaLevel, shadowAlphaSecondary);
		if (alphaLevel <= 0){
			shadow.gameObject.active = false;
		}else{
			shadow.gameObject.active = true;
			shadow.Color = new Color(0, 0, 0, shadowAlpha * alphaLevel);
		}
	}
}
