using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Functionality of a cross explosion power-up.
/// </summary>
public class CrossExplosion : MonoBehaviour {
	
	/// <summary>
	/// Temporary hover text prefab.
	/// </summary>
	public GameObject temporaryHoverText_prefab;

	/// <summary>
	/// The progress of the effect.
	/// </summary>
	private float progress = 1.2f;

	/// <summary>
	/// The Beam that spawns in the horizontal direction.
	/// </summary>
	private Transform beamHor;
	/// <summary>
	/// The Beam that spawns in the vertical direction.
	/// </summary>
	private Transform beamVer;

	/// <summary>
	/// Score modifier defined per-instance of this effect.
	/// </summary>
	public float scoreModifier = 0;

	/// <summary>
	/// Possible raycast directions defined by this effect.
	/// </summary>
	static Vector3[] raycastDirs = new Vector3[] {Vector3.left, Vector3.right, Vector3.up, Vector3.down};

	/// <summary>
	/// Find the beams based on names in the hierarchy.
	/// </summary>
	void Awake() {
		beamHor = transform.Find("BeamHorizontal");
		beamVer = transform.Find("BeamVertical");
	}

	/// <summary>
	/// Blow up the areas that the effect has triggered in.
	/// </summary>
	void Start() {
		List<BlockElement> rowHit = new List<BlockElement>();
		foreach(Vector3 raydir in raycastDirs) {
			// All four directions from the centre give a full cross through the level; a block hit
			// more than once counts only once.
			RaycastHit[] rayHits = Physics.RaycastAll(transform.position, raydir);
			foreach(RaycastHit r in rayHits) {
				CubeElement c = r.transform.GetComponent<CubeElement>();
				if(c != null && c.parentBlock != null && !rowHit.Contains(c.parentBlock))
					rowHit.Add(c.parentBlock);
			}
		}
		int cubeCount = 0;
		foreach(BlockElement b in rowHit) {
			cubeCount += b.cubecount;
			// Forced burn, but burn-resistant blocks still survive; their cubes are still counted
			// in the score.
			b.Burn(true);
		}

		// update the score as per defined modifier
		if(scoreModifier != 0) {
			// Ten points per cube times the modifier; e.g. 12 cubes at 0.5 gives 60, and a
			// negative modifier takes points away.
			int points = (int)(cubeCount*10.0f*scoreModifier);
			GameManager.UpdateScore(points);
			((GameObject)Instantiate(temporaryHoverText_prefab)).GetComponent<TemporaryHoverText>().Show(
				new Vector2(transform.position.x, transform.position.y), points.ToString(), Color.Lerp(scoreModifier < 0 ? Color.red : Color.green, Color.white, 0.4f), 40f, 3f
			);
		}
	}

	/// <summary>
	/// Update the effect with some random shaking.
	/// </summary>
	void Update() {
		// Progress starts at 1.2 but is clamped to 1 after the first frame, so only the first
		// frame draws larger.
		beamHor.localScale = new Vector3(beamHor.transform.localScale.x, Random.Range(4f, 20f)*Mathf.Pow(progress, 0.7f), beamHor.transform.localScale.z);
		beamVer.localScale = new Vector3(beamVer.transform.localScale.x, Random.Range(4f, 20f)*Mathf.Pow(progress, 0.7f), beamVer.transform.localScale.z);
		GameManager.externalBackGlow = progress * 1.8f;
		GameManager.externalShake = progress * 5f;

		// Falls at 2 per second, so the effect fades out within about 0.6 seconds.
		progress -= Time.deltaTime*2f;
		progress = Mathf.Clamp01(progress);
	}
}
