using UnityEngine;

/// <summary>
/// Functionality for the black bars on the sides of the level.
/// </summary>
public class BlackBars : MonoBehaviour {

	/// <summary>
	/// The transform for the left black bar.
	/// </summary>
	public Transform leftBar;
	/// <summary>
	/// The transform for the right black bar.
	/// </summary>
	public Transform rightBar;

	/// <summary>
	/// Indicate how far apart the bars should be from each other.
	/// </summary>
	public static float progress = 0;
	/// <summary>
	/// A local copy of the indicator, lerping changes to make the movement smoother.
	/// </summary>
	private float progress_intern = 0;

	/// <summary>
	/// The attach camera.
	/// </summary>
	Camera projectCamera;

	/// <summary>
	/// Cache the camera.
	/// </summary>
	void Awake () {
		// The camera is read from this same object, so this script must sit on the camera itself.
		projectCamera = GetComponent<Camera>();
	}

	/// <summary>
	/// Update the positions of the black bars according to the progress indicator.
	/// </summary>
	void Update () {
		// Moves a quarter of the remaining gap each frame, so the bars ease toward the target
		// instead of jumping; the rate depends on frame rate.
		progress_intern = Mathf.Lerp(progress_intern, progress, 0.25f);

		// Half the visible world width; with a view 20 units wide this gives 10, scaled to 14
		// below.
		float size = (projectCamera.ViewportToWorldPoint(Vector3.one).x - projectCamera.ViewportToWorldPoint(Vector3.zero).x) / 2;
		size *= 1.4f;

		// The bars move in opposite directions from a fixed 2-unit offset, so progress 0 leaves
		// them 4 units apart and larger progress widens the gap.
		leftBar.position = new Vector3(progress_intern * size + 2, leftBar.position.y, leftBar.position.z);
		rightBar.position = new Vector3(-progress_intern * size - 2, rightBar.position.y, rightBar.position.z);
	}
}
