/*
 * Flashes one sprite in a given colour. The static Flash reaches the instance from Awake, which
 * starts out inactive. With startAtZero the alpha rises from 0 toward amount; otherwise it starts
 * at amount. Either way it falls at speed per second and the object deactivates once alpha drops
 * below zero.
 */
using UnityEngine;

public class HUD_GlassGlow : MonoBehaviour {
	private static HUD_GlassGlow thisobj;
	private PackedSprite spr;

	private bool dir;
	private float alpha;

	private float amount;
	private float speed;
	
	private Color baseColor;

	void Awake() {
		spr = GetComponent<PackedSprite>();
		thisobj = this;

		gameObject.active = false;
	}

	public static void Flash(Color c, float amount, float speed, bool startAtZero = false) {
		thisobj.FlashIntern(c, amount, speed, startAtZero);
	}

	void FlashIntern(Color c, float amount, float speed, bool startAtZero) {
		gameObject.active = true;
		baseColor = c;
		this.speed = speed;
		this.amount = amount;
		if (startAtZero) {
			dir = true;
			alpha = 0;
		}
		else {
			dir = false;
			alpha = amount;
		}
	}

	void Update () {
		spr.Color = new Color(baseColor.r, baseColor.g, baseColor.b, alpha);

		if (dir) {
			alpha += Time.deltaTime * speed;
		}
		else {
			alpha -= Time.deltaTime * speed;
		}

		// Reaching amount flips the direction, so a rise turns into a fall. For example, amount
		// 0.5 at speed 2 takes 0.25 s each way.
		if (alpha >= amount) {
			dir = false;
			alpha = amount;
		}

		if (alpha < 0) {
			gameObject.active = false;
		}
	}
}
