/*
 * Only in the Lite build, this activates its object tree and starts a loop that waits 4 seconds,
 * switches the main beam text to LITE, waits 2.5 seconds, then switches it to OVERLIGHT, skipping
 * either change while that text is not shown. Every fixed step, the shared CameraRatio eases a
 * quarter of the way to its target.
 */
using UnityEngine;
 using System.Collections;
 
 public class Ads : MonoBehaviour {
 	public static float CameraRatio {
 		get;
 		private set;
 	}
 	
 	public BeamText mainText;
 	public bool Lite;
 	
 	private float targetCameraRatio;
 	
 	private float screenHeight;
 	
 	void Awake() {
 		screenHeight = Screen.height;
 		if(Lite) {
 			gameObject.SetActiveRecursively(true);
 			StartCoroutine(AdUpdate());
 			StartCoroutine(ShowLite());
 		}
 	}
 	
 	void FixedUpdate() {
 		CameraRatio = Mathf.Lerp(CameraRatio, targetCameraRatio, 0.25f);
 	}
 	
 	IEnumerator ShowLite() {
 		for(;;) {
 			yield return new WaitForSeconds(4.0f);
 			if(mainText.Shown) {
 				mainText.FadeIn(20.0f);
 				mainText.SetText("LITE");
 			}
 			yield return new WaitForSeconds(2.5f);
 			if(mainText.Shown) {
 				mainText.FadeIn(20.0f);
 				mainText.SetText("OVERLIGHT");
 			}
 		}
 	}
 	
 	private IEnumerator AdUpdate() {
 		for(;;) {
 			yield return new WaitForSeconds(60.0f);
 		}
 	}
 }
