/*
 * Eases the main orthographic camera's size, its x and y position, and the split between its
 * viewport and a HUD bar band. Each setter records a start value and a target, zeroes an angle and
 * raises a flag. Update feeds these to SmoothUpdate, which advances the angle to pi/2 and lerps by
 * its sine for an ease-out. The bar ratio, minus Ads.CameraRatio, sets the viewport rects of this
 * camera and the menu, text overlay and HUD bar cameras. A shake adds a random y offset that
 * decays by 2 per second.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour {
	public Transform HUDbarCamera;
	public Transform MenuCamera;
	public Transform TextOverlayCamera;
	
	private float shakeAmount;
	
	private float size_old;
	private float size_new;
	private float size_angle;
	private bool size_update;

	private float y_old;
	private float y_new;
	private float y_angle;
	private bool y_update;
	
	private float x_old;
	private float x_new;
	private float x_angle;
	private bool x_update;

	private float bar_old;
	private float bar_new;
	private float bar_angle;
	private bool bar_update;

	public static float mainCamRatio;
	
	void Awake() {
		size_update = false;
		y_update = false;
		x_update = false;
		bar_update = false;
		
		bar_old = bar_new = 0.1f;
		shakeAmount = 0;
		
		SetSize(8);
		// SetBottom reads size_new, so SetSize must run first. A bottom of 0 with size 8 targets y
		// 7.5.
		SetBottom(0);
		SetBarRatio(0.2f);
	}

	public void SetShake(float amount) {
		shakeAmount = amount * 0.75f;
	}

	public void SetSize(float new_size) {
		size_angle = 0;
		size_old = camera.orthographicSize;
		size_new = new_size;
		size_update = true;
	}

	public void SetBottom(float y) {
		y_angle = 0;
		y_old = camera.transform.position.y;
		y_new = y + size_new - 0.5f;
		y_update = true;
	}

	public void SetCenter(float x) {
		x_angle = 0;
		x_old = camera.transform.position.x;
		x_new = x;
		x_update = true;
	}

	public void SetBarRatio(float ratio) {
		// Unlike the other setters, the start comes from the current eased value rather than from
		// the camera, so a change in mid-animation continues from where the bar is.
		bar_old = Mathf.Lerp(bar_old, bar_new, Mathf.Sin(bar_angle));
		bar_angle = 0;
		bar_new = ratio;
		bar_update = true;
	}
	
	public float SmoothUpdate(ref bool condition, ref float angle, float oldval, float newval, float speed) {
		if (condition) {
			angle = angle+Time.deltaTime*speed;
			// At pi/2 the sine is 1 and the result equals newval. At speed 2 this takes about
			// 0.785 s.
			if (angle >= Mathf.PI/2) {
				angle = Mathf.PI/2;
				condition = false;
			}
			return Mathf.Lerp(oldval, newval, Mathf.Sin(angle));
		}
		return newval;
	}

	private void UpdateBarRatio(float ratio) {
		// The main view gets what the bar and ads leave. For example, bar 0.2 and ads 0.1 give a
		// height of 0.7, with the bar spanning 0.7 to 0.9.
		mainCamRatio = 1-ratio-Ads.CameraRatio;

		camera.rect 				= new Rect(0,0,1,mainCamRatio);
		this.MenuCamera.camera.rect = camera.rect;
		this.HUDbarCamera.camera.rect = new Rect(0,mainCamRatio,1,ratio);
		this.TextOverlayCamera.camera.rect = new Rect(0,0,1,mainCamRatio);
	}
	
	void Update() {		
		camera.orthographicSize = 
			SmoothUpdate(ref size_update, ref size_angle, size_old, size_new, 2);

		camera.transform.position = new Vector3(
			SmoothUpdate(ref x_update, ref x_angle, x_old, x_new, 1),
			SmoothUpdate(ref y_update, ref y_angle, y_old, y_new, 2) + Random.Range(-shakeAmount, shakeAmount),
			camera.transform.position.z
		);

		UpdateBarRatio(
			SmoothUpdate(ref bar_update, ref bar_angle, bar_old, bar_new, 1.5f)
		);
		
		// The decay runs after the offset is applied. SetShake(1) gives up to 0.75 units of jitter
		// that fades out over 0.375 s.
		shakeAmount -= 2 * Time.deltaTime;
		shakeAmount = Mathf.Max(0, shakeAmount);
	}
}
