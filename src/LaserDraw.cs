/*
 * Builds a beam and two end flares under this object and keeps them lined up, tinted and sized
 * between two points. Position puts the flares at the ends and stretches the beam across the
 * midpoint, and Update jitters the width every frame around the last width set without flicker.
 */
using UnityEngine;

public class LaserDraw : MonoBehaviour {
	public GameObject	flare_prefab, laserbeam_prefab;
	public float 	zpos;

	public Vector3   start   { get; private set; }
	public Vector3   end     { get; private set; }
	public float     length  { get; private set; }
	public float     drawWidth { get; private set; }

	private float 			orig_width;
	private LaserColor 		line, flare0, flare1;

	public void Awake() {
		line = ((GameObject) Instantiate(laserbeam_prefab)).GetComponent<LaserColor>();
		flare0 = ((GameObject) Instantiate(flare_prefab)).GetComponent<LaserColor>();
		flare1 = ((GameObject) Instantiate(flare_prefab)).GetComponent<LaserColor>();

		line.transform.parent = flare0.transform.parent = flare1.transform.parent = transform;
	}
	
	/// <summary>
	/// Parameters are Vector2, so any z in the given points is dropped and every piece is placed at
	/// zpos.
	/// </summary>
	public void Position(Vector2 point0, Vector2 point1) {
		start = point0;
		end = point1;
		length = Vector2.Distance(point0, point1);

		flare0.transform.position = new Vector3(point0.x, point0.y, zpos);
		flare1.transform.position = new Vector3(point1.x, point1.y, zpos);
		line.transform.localScale = new Vector3(length, line.transform.localScale.y, line.transform.localScale.z);
		line.transform.position = new Vector3(0, 0, zpos) + (Vector3) Vector2.Lerp(point0, point1, .5f);

		Vector2 direction = point0 - point1;
		float mirror = 1;
		// Vector2.Angle only returns 0 to 180, so a downward direction flips the sign; direction
		// (0,-1) gives 90, then -90.
		if (direction.y < 0) {
			mirror *= -1;
		}
		
		line.transform.eulerAngles = new Vector3(0, 0, Vector2.Angle(direction, Vector2.right) * mirror);
	}
	
	public void SetWidth(float width, bool flicker = false) {
		drawWidth = width;
		// Flicker calls leave orig_width alone, so each frame's jitter scales the base width
		// rather than compounding on the last frame.
		if (!flicker) orig_width = width;
		flare0.transform.localScale = flare1.transform.localScale = new Vector3(width, width, line.transform.localScale.z);
		line.SetWidth(width);
	}
	
	void Update() {
		// With burnProgress 0 the factor ranges 0.8 to 1.2; each unit of burnProgress widens both
		// ends by 0.4, before laserWidthMult is applied.
		SetWidth(orig_width * Random.Range(.8f - GameManager.burnProgress*.4f,
		                                   1.2f + GameManager.burnProgress*.4f) * GameManager.laserWidthMult, true);
	}
	
	public void SetColor(Color c) {
		line.SetColor(c);
		flare0.SetColor(c);
		flare1.SetColor(c);
	}
	
	public void SetupTarget(Laser l) {
		line.GetComponent<LaserCollider>().SetupTarget(l);
	}
}
