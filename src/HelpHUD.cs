/*
 * Shows a help message on a dark background with an optional button, animated by a small state
 * machine fed by static calls. From hidden, ShowMessage starts showing. From shown, it swaps the
 * text through an updating state that fades the old text out, sets the new one and fades it back
 * in. In the other states ShowMessage only reconfigures the button. Showing grows the background's
 * y scale before fading in the text, hiding reverses that order, and HideMessage forces hiding
 * from any state.
 */
using UnityEngine;

public class HelpHUD : MonoBehaviour {
	private static HelpHUD thisobj;
	
	public GameObject arrow_prefab;
	
	private enum State {
		hidden,
		shown,
		showing,
		hiding,
		updating
	}
	
	private State state = State.hidden;

	private float textLerp = 0;
	private float bgLerp = 0;

	private string textUpdate = null;
	
	private Transform bgDark;
	private TextMesh  textMesh;
	private MenuOption button;

	public static void ShowMessage(string text, string buttonText, string buttonID, Color c) {
		if (thisobj.state == State.hidden) {
			thisobj.state = State.showing;
			thisobj.textMesh.text = text;
			thisobj.textUpdate = null;
		}
		if (thisobj.state == State.shown) {
			thisobj.state = State.updating;
			thisobj.textUpdate = text;
		}
		// An empty buttonText hides the button. A null buttonText is not equal to string.Empty, so
		// it still configures the button.
		if (buttonText != string.Empty) {
			thisobj.button.Configure(buttonID, "HelpHUD", buttonText, c);
		}
		else {
			thisobj.button.Hide(false);
		}
	}

	public static void HideMessage() {
		thisobj.state = State.hiding;
		thisobj.button.Hide(false);
	}
	
	void Awake() {
		thisobj = this;
		
		textLerp = bgLerp = 0;
		textUpdate = null;
		
		state = State.hidden;
		bgDark = transform.Find("Background");
		textMesh = transform.Find("Text").GetComponent<TextMesh>();
		button = transform.Find("Button").GetComponent<MenuOption>();
	}

	void Update() {
		// Each lerp moves at 4 per second, so every phase lasts 0.25 s and a full show from hidden
		// takes 0.5 s.
		switch (state) {
		case State.showing:
			if (bgLerp < 1) {
				bgLerp = Mathf.Clamp01(bgLerp + Time.deltaTime * 4);
			}
			else if (textLerp < 1) {
				textLerp = Mathf.Clamp01(textLerp + Time.deltaTime * 4);
			}
			else {
				state = State.shown;
			}
			break;
		case State.hiding:
			if (textLerp > 0) {
				textLerp = Mathf.Clamp01(textLerp - Time.deltaTime * 4);
			}
			else if (bgLerp > 0) {
				bgLerp = Mathf.Clamp01(bgLerp - Time.deltaTime * 4);
			}
			else {
				state = State.hidden;
			}
			break;
		case State.updating:
			// textUpdate also serves as the phase flag: non-null means fade out and swap, null
			// means fade back in.
			if (textUpdate != null) {
				if (textLerp > 0) {
					textLerp = Mathf.Clamp01(textLerp - Time.deltaTime * 4);
				}
				else {
					textMesh.text = textUpdate;
					textUpdate = null;
				}
			}
			else {
				if (textLerp < 1) {
					textLerp = Mathf.Clamp01(textLerp + Time.deltaTime * 4);
				}
				else {
					state = State.shown;
				}				
			}
			break;
		}

		bgDark.localScale = new Vector3(bgDark.localScale.x, bgLerp, bgDark.localScale.z);
		textMesh.renderer.material.color = new Color(1,1,1,textLerp);
		
		// The text object turns off at zero alpha. It is re-enabled in the same frame that raises
		// textLerp above zero.
		if (textLerp == 0) {
			textMesh.gameObject.active = false;
		}
		else {
			textMesh.gameObject.active = true;
		}
	}

	public static Arrow CreateArrow(Vector2 animFrom, Vector2 animTo) {
		Arrow a = ((GameObject)Instantiate(thisobj.arrow_prefab)).GetComponent<Arrow>();
		a.Position(animFrom);
		a.AnimTo( animTo, false );
		return a;
	}
	
	public static Arrow CreateArrow() {
		Arrow a = ((GameObject)Instantiate(thisobj.arrow_prefab)).GetComponent<Arrow>();
		return a;
	}
}
