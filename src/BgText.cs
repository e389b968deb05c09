/*
 * Collects the strongest highlight that flying texts report through TextInformPos, publishes it as
 * highlight in Update and then resets it for the next frame. EmitText spawns a FlyText under the
 * single registered instance.
 */
using UnityEngine;

public class BgText : MonoBehaviour {
	public GameObject flyText_prefab;
	private static BgText thisobj;

	public static float highlight { get; private set; }
	private static float maxHighlight;

	public float H;

	public static int textCount = 0;
	public static bool flyText { get { return textCount != 0; } }

	void Awake(){
		thisobj = this;
		maxHighlight = 0;
		textCount = 0;
	}
	void Update(){
		H = highlight = maxHighlight;
		maxHighlight = 0;
	}

	public static void TextInformPos(float pos){
		// The highlight is full at pos 125 and falls to zero 50 units away; for example, pos 105
		// gives (1 − 0.4) × 1.1 = 0.66.
		float highlight = Mathf.Clamp01((1 - Mathf.Clamp01(Mathf.Abs(pos - 125) / 50F)) * 1.1f);
		if (highlight > maxHighlight) maxHighlight = highlight;
	}

	public static void EmitText(string text, Color c){
		GameObject flyText = (GameObject) Instantiate (thisobj.flyText_prefab);
		flyText.transform.parent = thisobj.transform;
		flyText.transform.localPosition = flyText.transform.position;
		flyText.GetComponent<FlyText>().Init (text, c);
	}
}
