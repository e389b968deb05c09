using UnityEngine;

/// <summary>
/// The cube detector, which paritition the level grid, and register when property-carrying blocks enter their positions.
/// </summary>
public class CubeDetector : MonoBehaviour {

	/// <summary>
	/// The generator.
	/// </summary>
	public BlockGenerator gen;

	/// <summary>
	/// The x coordinate of this detector.
	/// </summary>
	public int x;
	/// <summary>
	/// The y coordinate of this detector.
	/// </summary>
	public int y;

	/// <summary>
	/// The current occupying status of the cube.
	/// </summary>
	private bool status;
	/// <summary>
	/// Last occupying status of the cube, so we can check for changes in FixedUpdate.
	/// </summary>
	private bool last_status;

	/// <summary>
	/// Initialize the status.
	/// </summary>
	void Awake() {
		status = last_status = false;
	}

	/// <summary>
	/// Checks for occupying state changes through the fixed update cycle.
	/// </summary>
	void FixedUpdate() {
		// Reports to the generator only on a change, keeping its occupied count in step.
		if(status != last_status) {
			last_status = status;
			if(status)
				gen.Occupied(this);
			else
				gen.Freed(this);
		}
		// Cleared every step, so the trigger callbacks must set it again each step; an empty cell
		// reads as free on the next step.
		status = false;
	}

	/// <summary>
	/// Colliders entering this cube are recognized as blocks that cause it to be occupied.
	/// </summary>
	void OnTriggerEnter() {
		status = true;
	}

	/// <summary>
	/// Colliders staying in this cube are recognized as blocks that cause it to be occupied.
	/// </summary>
	void OnTriggerStay() {
		status = true;
	}
}
