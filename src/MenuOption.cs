/*
 * Makes one menu text item clickable. Its box collider is sized to the text and shrunk to zero
 * width when hidden. While the item is active, OnMouseDown and OnTouchDown report its item and
 * screen IDs to MenuManager. Hide either fades the item and destroys it after a second, or only
 * fades it.
 */
using UnityEngine;
 using System.Collections;
 
 public class MenuOption : MonoBehaviour {
 	public bool recalculateHitboxPos;
 	
 	private BeamText beamtext;
 	
 	private string itemID;
 	private string screenID;
 	
 	private bool active;
 	
 	private BoxCollider boxcollider;
 	
 	void Awake() {
 		beamtext = GetComponent<BeamText>();
 		boxcollider = GetComponent<BoxCollider>();
 		boxcollider.size = new Vector3(0.0f, boxcollider.size.y, boxcollider.size.z);
 	}
 	
 	public void SetText(string text) {
 		active = true;
 		beamtext.SetText(text);
 		beamtext.FadeIn(40.0f);
 		// The width is two units per character. With recalculateHitboxPos the centre also moves
 		// left by the length plus 0.2, so 5 characters give width 10 and centre -5.2.
 		boxcollider.size = new Vector3(text.Length * 2, boxcollider.size.y, boxcollider.size.z);
 		if(recalculateHitboxPos) {
 			boxcollider.center = new Vector3(-text.Length - 0.2f, boxcollider.center.y, boxcollider.center.z);
 		}
 	}
 	public void SetColor(Color c) {
 		beamtext.SetColor(c);
 	}
 	public void Configure(string itemID, string screenID, string text, Color c) {
 		this.itemID = itemID;
 		this.screenID = screenID;
 		SetText(text);
 		SetColor(c);
 		active = true;
 	}
 	
 	public void Hide(bool destroy = true) {
 		this.itemID = this.screenID = string.Empty;
 		boxcollider.size = new Vector3(0.0f, boxcollider.size.y, boxcollider.size.z);
 		active = false;
 		if(destroy) {
 			StartCoroutine("HideItem");
 		}
 		else {
 			beamtext.FadeOut(40.0f);
 		}
 	}
 	
 	private IEnumerator HideItem() {
 		beamtext.FadeOut(40.0f);
 		yield return new WaitForSeconds(1.0f);
 		Destroy(this.gameObject);
 	}
 	
 	void OnMouseDown() {
 		if(!active) {return;}
 		MenuManager.Clicked(this.itemID, this.screenID);
 	}
 	
 	void OnTouchDown() {
 		if(!active) {return;}
 		MenuManager.Clicked(this.itemID, this.screenID);
 	}
 }
