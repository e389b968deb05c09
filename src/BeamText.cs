/*
 * Drives a two-layer jittering text whose second layer is offset vertically and shifted in hue.
 * shakeLerp blends the jitter from a small idle amount toward shakeAmount. FadeIn starts at full
 * shake and settles within a quarter second. FadeOut ramps the shake up over a quarter second and
 * then hides both layers. Random shake spikes fire every 0.1 to 6 seconds.
 */
using UnityEngine;

public class BeamText : MonoBehaviour {

	private TextMesh text0;
	private TextMesh text1;
	public float shakeAmount = 0;
	public float shakeLerp = 0;
	private bool lerpDirection = false;

	public bool Shown {
		// Becomes false as soon as FadeOut is called, before the fade-out has finished.
		get { return !lerpDirection; }
	}

	/// <summary>
	/// Computed once; the idle jitter shrinks on screens wider than 700 pixels, so at 1400 wide it
	/// is halved.
	/// </summary>
	private static float shakeMod = Mathf.Min(1, 700f / Screen.width);

	void Awake () {
		text0 = transform.Find("Text0").GetComponent<TextMesh>();
		text1 = transform.Find("Text1").GetComponent<TextMesh>();

		shakeLerp = 1;
		lerpDirection = true;
		SetActive (false);
	}
	public void SetActive(bool active){
		text0.gameObject.active = active;
		text1.gameObject.active = active;
	}
	public void SetText(string text){
		text0.text = text;
		text1.text = text;
	}
	public void SetColor(Color c){
		text0.renderer.material.color = c;
		HSBColor hsb = HSBColor.FromColor(c);
		// The second layer's hue is moved 0.05 around the colour wheel, wrapping past 1 back to 0.
		text1.renderer.material.color = HSBColor.ToColor(new HSBColor((hsb.h + 0.05f) % 1, hsb.s, hsb.b, c.a));
	}

	private float randomShake = 0;
	private float targetRandomShake = 0;
	void Update(){
		if (shakeLerp < 1 && lerpDirection){
			shakeLerp += Time.deltaTime * 4;
			if (shakeLerp >= 1) SetActive(false);
		}
		if (shakeLerp > 0 && !lerpDirection){
			shakeLerp -= Time.deltaTime * 4;
		}
		shakeLerp = Mathf.Max (0, Mathf.Min (1, shakeLerp));

		randomShake += Time.deltaTime;
		if (randomShake > targetRandomShake){
			// A spike only lifts shake when it is below 0.3; during a fade-out this can push the
			// ramp ahead.
			if (shakeLerp < 0.3f){
				shakeLerp = Random.Range(0.3f, 0.7f);
			}
			targetRandomShake = Random.Range(0.1f, 6f);
			randomShake = 0;
		}

		float shake = Mathf.Lerp(0.15f * shakeMod, shakeAmount, shakeLerp);
		text0.transform.localPosition = new Vector3 (Random.Range(-shake, shake), 0.025f, 0);
		text1.transform.localPosition = new Vector3 (Random.Range(-shake, shake), -0.025f, 0);
	}

	public void FadeIn(float shake){
		shakeLerp = 1;
		shakeAmount = shake;
		lerpDirection = false;

		randomShake = 0;
		SetActive (true);
	}
	public void FadeOut(float shake){
		// Ignored while already fading out or hidden, so repeated calls do not restart the ramp.
		if (lerpDirection) return;
		shakeLerp = 0;
		shakeAmount = shake;
		lerpDirection = true;
		SetActive (true);
	}
}
