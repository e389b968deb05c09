/*
 * Shows text at a point for a set time, then fades it and destroys its object a quarter second
 * later. Hide cuts this short by restarting the timer with a duration that makes the first wait
 * zero.
 */
using UnityEngine;
using System.Collections;

public class TemporaryHoverText : MonoBehaviour {
	private static float zpos = -5.0f;
	private BeamText text;
	private float shake;
	private float duration;
	
	void Awake() {
		text = transform.Find("BeamText").GetComponent<BeamText>();
	}
	
	public void Show(Vector2 pos, string text, Color c, float shake, float duration) {
		this.text.SetColor(c);
		this.text.SetText(text);
		transform.position = new Vector3(pos.x, pos.y, zpos);
		this.shake = shake;
		this.text.FadeIn(this.shake);
		this.duration = duration;
		StartCoroutine(Timer());
	}
	
	public void Hide() {
		StopAllCoroutines();
		duration = -0.25f;
		StartCoroutine(Timer());
	}
	
	IEnumerator Timer() {
		yield return new WaitForSeconds(duration + 0.25f);
		text.FadeOut(shake);
		yield return new WaitForSeconds(0.25f);
		Destroy(this.gameObject);
	}
}
