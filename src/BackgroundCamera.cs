/*
 * Turns the background camera according to the main camera's position and sets its clear colour,
 * halfway to black in dark background mode.
 */
using UnityEngine;

public class BackgroundCamera : MonoBehaviour {
	void Update () {
		transform.eulerAngles = new Vector3 (Camera.mainCamera.transform.position.y, Camera.mainCamera.transform.position.x, Camera.mainCamera.transform.position.z);
	}
	public void SetColor(Color c){
		if (MenuManager.backgroundMode == BackgroundMode.Dark){
			camera.backgroundColor = Color.Lerp(c, Color.black, 0.5f);
		}else{
			camera.backgroundColor = c;
		}
	}
}
