/*
 * A tappable star thrown upward under gravity that grows and tilts as it flies. Tapping it, or
 * letting it fall below y −20, bursts it into particles and hides it, and the object is destroyed
 * five seconds later. starCount goes up in Awake and down in Burst.
 */
using UnityEngine;
using System.Collections;

public class Star : MonoBehaviour {
	public static int starCount { get; private set; }

	public GameObject temporaryHoverText_prefab;
	public AudioSource destroySound;
	private Vector2 speed;
	private float scale;
	private bool destroyed;

	public void Initialize (Vector2 position){
		transform.position = new Vector3 (position.x, position.y, -7);
		// Horizontal speed pulls toward the centre: at x 10 the base is −2, plus up to ±4 at
		// random. Vertical speed is 3 to 10.
		speed = new Vector2(Mathf.Clamp(-position.x / 5, -4, 4) + Random.Range(-4f, 4f), Random.Range(3f, 10f));
		scale = 1;

		destroyed = false;
	}

	void Awake(){
		starCount ++;
	}

	void Update () {
		if (destroyed) return;
		Vector2 move = speed * Time.deltaTime;
		transform.position += new Vector3 (move.x, move.y, 0);

		speed = new Vector2 (speed.x, speed.y - Time.deltaTime * 6);

		transform.eulerAngles = new Vector3 (0, 0, speed.x * 20 * Mathf.Clamp(speed.y / 10, -1, 1));

		transform.localScale = new Vector3 (scale, scale, scale);
		scale += Time.deltaTime / 3;
		scale = Mathf.Min (scale, 2.5f);

		// Burst sets destroyed, so Update returns early from then on and this starts only once.
		if (transform.position.y < -20) StartCoroutine(Burst ());
	}

	void OnMouseDown(){
		int starsDestroyed = GameManager.StarDestroyed(this);
		destroySound.pitch = 1 + starsDestroyed / 10f;
		destroySound.Play ();
		StartCoroutine(Burst ());
	}

	public IEnumerator Burst(){
		ParticleSystem partSys = GetComponent<ParticleSystem> ();
		destroyed = true;

		partSys.startSpeed = 20;
		partSys.gravityModifier = 5;
		partSys.emissionRate = 0;
		partSys.Emit (50);

		GetComponent<SphereCollider>().enabled = false;
		GetComponent<MeshRenderer>().enabled = false;
		starCount --;
		
		yield return new WaitForSeconds(5);

		Destroy (gameObject);
	}
}
