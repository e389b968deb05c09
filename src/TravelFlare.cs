/*
 * Moves a pooled flare along a chain of Laser beams, with position kept as a 0..1 fraction of the
 * current beam. At a beam's end the flare moves onto the first child and asks every other child to
 * emit its own flare. It returns itself to the pool when there are no children, or when the beam
 * changes, is hidden or starts pathfinding.
 */
using UnityEngine;

public class TravelFlare : MonoBehaviour {
	bool initialized = false;
	public GameObject flare;

	private LaserColor flare_draw;
	private Laser current_beam;
	private float position = 0;
	private float length;
	private Vector3 start;
	private Vector3 end;

	private int changeIndex;

	private bool huge;

	private Color save_c;
	private float save_width;

	void Recycle(){
		initialized = false;
		current_beam = null;
		position = 0;
		transform.localScale = Vector3.one;
		ObjectPool.Reclaim(gameObject);
	}

	void Awake () {
		initialized = false;
		flare_draw = ((GameObject) Instantiate (flare)).GetComponent<LaserColor> ();
		flare_draw.transform.parent = this.transform;
		flare_draw.isFlare = true;
	}

	public void Initialize (Laser start_beam, Color c, float width){
		save_c = c;
		save_width = width;
		flare_draw.SetColor (c);
		flare_draw.SetWidth ( width * 1.7f);
		current_beam = start_beam;
		position = 0;
		FetchBeam ();
		initialized = true;
		Update ();
	}

	void FetchBeam(){
		// Turns the fraction left over past 1 into a distance using the old length, then into a
		// fraction of the new beam. For example, 1.2 of a 10-unit beam is 2 units, which is 0.1 of
		// a 20-unit beam.
		position = (position - (int) position) * length;
		length = current_beam.GetLength();
		start = current_beam.GetStartPos ();
		end = current_beam.GetEndPos ();
		position /= length;
		changeIndex = current_beam.changeIndex;
	}

	void FetchChildrenBeam(){
		System.Collections.Generic.List<Laser> children = current_beam.GetChildren ();
		if (children.Count == 0){
			Recycle();
			return;
		}
		int c = 0;
		foreach (Laser child in children){
			if (c == 0){
				current_beam = child;
			}else{
				child.EmitTravelFlare(); 
			}
			c ++;
		}
		FetchBeam ();
	}

	void Update () {
		if (!initialized) return;
		if (current_beam == null || !current_beam.gameObject.active || current_beam.pathfinding || changeIndex != current_beam.changeIndex){
			transform.localScale = Vector3.zero;
			Recycle ();
			return;
		}
		// Moves 20 units per second, up to 20% faster at full burn progress.
		position += Time.deltaTime * 20 * (1 + GameManager.burnProgress * 0.2f) / length;

		flare_draw.SetWidth (current_beam.drawWidth * 1.7f * (huge ? 4 : 1));

		if (position >= 1){
			FetchChildrenBeam();
			// FetchChildrenBeam may have returned the flare to the pool.
			if (!initialized) return;
		}

		transform.position = Vector3.Lerp(start, end, position);
	}
}
