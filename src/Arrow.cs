/*
 * Moves an arrow from its current base position to a target with a sine ease-out lasting about one
 * second, while bobbing it up and down. It can destroy itself when a move ends.
 */
using UnityEngine;
using System;

public class Arrow : MonoBehaviour {
	
	private float floatAngle;
	private float animLerp;
	private bool destroyOnFinish;
	private Vector2 basePos;
	private Vector2 targetPos;

	void Awake () {
		animLerp = 1;
		destroyOnFinish = false;
	}

	void Update () {
		// Ease example: at animLerp 0.5 the arrow is sin(π/4) ≈ 0.71 of the way to the target, and
		// the bob adds up to ±0.3 units.
		transform.position = Vector2.Lerp(basePos, targetPos, (float) Math.Sin(animLerp * Math.PI / 2)) + Vector2.up * (float) Math.Sin(floatAngle) * 0.3f;
		transform.position = new Vector3(transform.position.x, transform.position.y, -2);
		floatAngle += Time.deltaTime * 5;

		if (animLerp < 1){
			animLerp += Time.deltaTime;
		}else{
			if (destroyOnFinish){
				Destroy (gameObject);
			}
		}
	}

	public void Position(Vector2 pos){
		basePos = targetPos = pos;
		animLerp = 0;
		destroyOnFinish = false;
	}
	public void AnimTo(Vector2 pos, bool destroy = false){
		basePos = targetPos;
		targetPos = pos;
		animLerp = 0;
		destroyOnFinish = destroy;
	}
}
