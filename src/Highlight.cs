/*
 * Shows chosen ones of four edge lines around an object and colours them together. Configure
 * stores which sides to show, and SetVisibility applies those flags.
 */
using UnityEngine;

public class Highlight : MonoBehaviour {
	PackedSprite lineLeft;
	PackedSprite lineRight;
	PackedSprite lineUp;
	PackedSprite lineDown;
	bool l, r, u, d;
	// Use this for initialization
	void Awake () {
		lineLeft = transform.Find("LineLeft").GetComponent<PackedSprite>();
		lineRight = transform.Find("LineRight").GetComponent<PackedSprite>();
		lineUp = transform.Find("LineUp").GetComponent<PackedSprite>();
		lineDown = transform.Find("LineDown").GetComponent<PackedSprite>();
		// All flags still default to false here, so every line starts hidden.
		SetVisibility(false);
	}
	
	public void SetVisibility (bool visibility) {
		lineLeft.gameObject.active = (visibility && l);
		lineRight.gameObject.active = (visibility && r);
		lineUp.gameObject.active = (visibility && u);
		lineDown.gameObject.active = (visibility && d);
	}
	
	/// <summary>
	/// A true argument hides that side; the change shows on the next SetVisibility call.
	/// </summary>
	public void Configure (bool l, bool r, bool u, bool d) {
		this.l = !l; this.r = !r; this.u = !u; this.d = !d;
	}
	
	public void SetColor (Color c) {
		lineLeft.SetColor(c);
		lineRight.SetColor(c);
		lineUp.SetColor(c);
		lineDown.SetColor(c);
	}
}
