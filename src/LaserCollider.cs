/*
 * Forwards trigger contacts with colliders tagged Cube to its target laser as a non-destroying
 * interrupt that carries the touched collider.
 */
using UnityEngine;

public class LaserCollider : MonoBehaviour {
	private Laser target;

	public void SetupTarget(Laser target) {
		this.target = target;
	}
	
	void OnDestroy() {
	}

	void OnTriggerEnter(Collider c) {
		if (target && (c.tag == "Cube")) {
			target.Interrupt(false, c);
		}
	}
}
