/*
 * Shows a text that fades in over about a third of a second and reports its z to BgText each
 * frame. A second overlay copy appears at BgText.highlight alpha. The text increments
 * BgText.textCount when created and decrements it when it destroys itself after z drops below
 * zero. Init must supply the text and colour.
 */
using UnityEngine;

public class FlyText : MonoBehaviour {
	private TextMesh textNormal;
	private TextMesh textOver;

	private float alpha;
	private Color color;

	void Awake() {
		textNormal = transform.Find("TextNormal").GetComponent<TextMesh>();
		textOver = transform.Find("TextOver").GetComponent<TextMesh>();

		textOver.gameObject.active = false;

		BgText.textCount ++;
	}
	
	void Update() {
		BgText.TextInformPos(transform.position.z);

		// A lerp with t 0 returns color unchanged.
		Color c = Color.Lerp(color, Color.black, 0);
		textNormal.renderer.material.color = new Color(c.r, c.g, c.b, alpha);

		if (BgText.highlight > 0) {
			textOver.gameObject.active = true;
			textOver.renderer.material.color = new Color(c.r, c.g, c.b, BgText.highlight);
		}
		else {
			textOver.gameObject.active = false;
		}

		if (alpha < 1) {
			alpha += Time.deltaTime * 3;
			alpha = Mathf.Clamp01(alpha);
		}

		if (transform.position.z < 0) {
			BgText.textCount --;
			Destroy(gameObject);
		}
	}

	public void Init(string text, Color c) {
		textNormal.text = text;
		textOver.text = text;

		alpha = 0;
		color = c;
	}
}
