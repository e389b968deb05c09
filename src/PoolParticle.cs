/*
 * Clears and restarts the particle system each time the pooled object is enabled again.
 */
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class PoolParticle : MonoBehaviour {
	void OnEnable(){
		GetComponent<ParticleSystem>().Clear();
		GetComponent<ParticleSystem>().Play();
	}
}
