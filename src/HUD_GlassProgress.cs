/*
 * Stretches a sprite's width by progress, which is set through the static, clamped Progress
 * property. A static call recolours the sprite. Both depend on the instance stored in Awake.
 */
using UnityEngine;

public class HUD_GlassProgress : MonoBehaviour {
	public Camera hudCamera;
	
	private static HUD_GlassProgress thisobj;
	private PackedSprite spr;

	private bool dir;
	private float progress_intern;	// 0 .. 1
	public static float Progress { set { thisobj.progress_intern = Mathf.Clamp01(value); } }

	void Awake() {
		spr = GetComponent<PackedSprite>();
		thisobj = this;
	}

	public static void SetColor(Color c) {
		thisobj.spr.Color = c;
	}
	
	void Update () {
		// The width is the screen aspect divided by the HUD camera's height fraction, times 2 and
		// times progress. For example, 1920x1080 with rect height 0.2 and progress 0.5 gives about
		// 8.89.
		transform.localScale = new Vector3(
			Screen.width / (Screen.height*hudCamera.rect.height) * progress_intern * 2, 
			transform.localScale.y, 
			transform.localScale.z
		);
	}
}
