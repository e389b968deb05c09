/*
 * Draws a crosshair of horizontal and vertical lines plus a centre spinner that follow
 * TouchMouse.pointerPos, with the system cursor hidden. Each Update converts the pointer through
 * two cameras: this one places the lines, and centerCursorCam places the spinner and publishes the
 * result in the static centerCursorPos. Depth changes requested through the static ChangeDepth or
 * SwitchDepth play out as a fade: the line alpha drops to zero, the camera depth switches, then
 * the alpha rises again. The spinner's solid parts turn white while the pointer is down and black
 * once 0.15 s have passed since the last pressed frame.
 */
using UnityEngine;

public class Cursor : MonoBehaviour {
	public Transform centerPos;
	public Camera centerCursorCam;

	/// <summary>
	/// This is static so the static setters can request a depth. Update compares it with the
	/// camera's current depth every frame.
	/// </summary>
	private static int newDepth;
	private float depthChangeAlpha;
	private float touchHideAlpha;
	private float touchDuration = 0.15f;
	
	private Transform lineHor;
	private Transform lineVer;

	private PackedSprite[] sprites;
	private PackedSprite lineHorGlow;
	private PackedSprite lineVerGlow;
	private PackedSprite lineHorSolid;
	private PackedSprite lineVerSolid;
	private PackedSprite centerGlow0;
	private PackedSprite centerGlow1;
	private PackedSprite centerSolid0;
	private PackedSprite centerSolid1;
	private bool prevPointerDown = false;
	private float releaseTimeElapsed = 0;

	Color glowColor { set {
		lineVerGlow.Color = lineHorGlow.Color = centerGlow0.Color = centerGlow1.Color = value; }
	}

	Color solidColor { set {
		lineVerSolid.Color = lineHorSolid.Color = centerSolid0.Color = centerSolid1.Color = value; }
	}

	/// <summary>
	/// Only the four line sprites get the new alpha. Their red, green and blue are read back from
	/// the vertical sprites, so the horizontal lines take the vertical ones' colour.
	/// </summary>
	float alphaChannel { set {
		lineVerGlow.Color = lineHorGlow.Color = new Color(lineVerGlow.Color.r, lineVerGlow.Color.g, lineVerGlow.Color.b, value);
		lineVerSolid.Color = lineHorSolid.Color = new Color(lineVerSolid.Color.r, lineVerSolid.Color.g, lineVerSolid.Color.b, value); }
	}

	public static Vector3 centerCursorPos {
		get;
		private set;
	}

	void Awake(){
		prevPointerDown = false;
		releaseTimeElapsed = 0;
		Screen.showCursor = false;

		lineHor = this.transform.Find("Horizontal");
		lineVer = this.transform.Find("Vertical");

		// sprity na glow efekt
		lineHorGlow = lineHor.Find("ColorGlow").GetComponent<PackedSprite>();
		lineVerGlow = lineVer.Find("ColorGlow").GetComponent<PackedSprite>();
		lineHorSolid = lineHor.Find("WhiteGlow").GetComponent<PackedSprite>();
		lineVerSolid = lineVer.Find("WhiteGlow").GetComponent<PackedSprite>();
		centerGlow0 = centerPos.Find("SpinnerInner").Find("Glow").GetComponent<PackedSprite>();
		centerGlow1 = centerPos.Find("SpinnerOuter").Find("Glow").GetComponent<PackedSprite>();
		centerSolid0 = centerPos.Find("SpinnerInner").Find("Solid").GetComponent<PackedSprite>();
		centerSolid1 = centerPos.Find("SpinnerOuter").Find("Solid").GetComponent<PackedSprite>();

		sprites	= new PackedSprite[] { lineHorGlow, lineVerGlow, lineHorSolid, lineVerSolid, centerGlow0, centerGlow1, centerSolid0, centerSolid1 };
	
		// inicializace depth changu a touch fade
		newDepth	= (int)camera.depth;
		depthChangeAlpha	= 1;
		touchHideAlpha		= 1;
	}

	void Update(){
		// depth change
		if ((int)camera.depth != newDepth) {
			depthChangeAlpha -= Time.deltaTime * 5;
		}
		else {
			depthChangeAlpha += Time.deltaTime * 5;
		}
		depthChangeAlpha = Mathf.Clamp01(depthChangeAlpha);

		// The depth switches only when the lines are fully transparent, which hides the jump
		// between layers. On the next frame the depths match and the alpha climbs back at 5 per
		// second, so each direction takes 0.2 s.
		if (depthChangeAlpha == 0) {
			camera.depth = newDepth;
		}

		glowColor = HSBColor.ToColor( new HSBColor(GameManager.hueProgress, 1, 1) );
		
		//pohyb handlem myši - definuje pozici průsečíku ("kurzoru")
		Vector3 cursorPos = camera.ScreenToWorldPoint(TouchMouse.pointerPos);
		// The horizontal line takes only the pointer's y and the vertical line only its x, so the
		// two cross at the pointer.
		lineHor.position		= new Vector3(lineHor.position.x, cursorPos.y, lineHor.position.z);
		lineVer.position		= new Vector3(cursorPos.x, lineVer.position.y, lineHor.position.z);

		Vector3 centerCursorRawPos = centerCursorCam.ScreenToWorldPoint(TouchMouse.pointerPos);
		// z is kept from centerPos so only x and y follow the pointer.
		centerCursorPos = new Vector3(centerCursorRawPos.x, centerCursorRawPos.y, centerPos.position.z);
		centerPos.position = centerCursorPos;

		// control na barvy středového spinneru
		releaseTimeElapsed += Time.deltaTime;

		// v okamžiku pressnutí
		if (TouchMouse.pointerDown) {	//pokud bylo pressed, bílá
			solidColor = Color.white;
			releaseTimeElapsed = 0;
		}

		// releaseTimeElapsed resets on every pressed frame, so black returns 0.15 s after release
		// and even a one-frame tap shows a short white flash.
		if (releaseTimeElapsed > touchDuration) {
			solidColor = Color.black;
		}

		prevPointerDown = TouchMouse.pointerDown;

		// fade to zero
		alphaChannel = depthChangeAlpha * touchHideAlpha;
	}

	// public interface pro depth changy
	public static void ChangeDepth(int newDepth) {
		Cursor.newDepth = newDepth;
	}
	
	public static void SwitchDepth(bool foreground) {
		// Foreground maps to depth -1 and background to -5. Both go through the same fade in
		// Update.
		newDepth = foreground?-1:-5;
	}

}
