/*
 * Holds a laser piece's two glow sprites; only the colored glow takes the tint.
 */
using UnityEngine;

public class LaserColor : MonoBehaviour {
	public bool isFlare;

	private PackedSprite colorGlow, whiteGlow;

	void Awake() {
		colorGlow = transform.Find("ColorGlow").GetComponent<PackedSprite>();
		whiteGlow = transform.Find("WhiteGlow").GetComponent<PackedSprite>();
		isFlare = false;
	}
	
	public void SetColor(Color c) {
		colorGlow.Color = c;
	}

	public void SetWidth(float width) {
		// x is kept for non-flares because LaserDraw stretches the beam's x to its length; height
		// always follows width.
		transform.localScale = new Vector3(isFlare ? width : transform.localScale.x, width, transform.localScale.z);
	}
}
