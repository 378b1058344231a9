/*
 * Turns the camera left and right with one-finger drags in portrait, and snaps it back to zero
 * rotation once each time the screen returns to landscape.
 */
using UnityEngine;
using System.Linq;

public class photoSphereCameraControl: MonoBehaviour {
	float leftRightSpeed = 0.4f;
	float upDownSpeed = 0.2f;
	float xDelta;
	float yDelta;
	bool isRotated = true;
	void Update () {
		if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight) {
			if (!isRotated) {
				transform.eulerAngles = new Vector3 (0, 0, 0);
				isRotated = true;
			}
		}
		else {
			// Only touches still down are counted, so a lifting finger does not break the
			// one-finger rule.
			var touchCount = Input.touches.Count(t => t.phase !=  TouchPhase.Ended && t.phase != TouchPhase.Canceled);
		
			if(touchCount == 1 && Screen.orientation == ScreenOrientation.Portrait){
				Touch touch = Input.touches.First();
				
				switch (touch.phase) {
				case TouchPhase.Moved:
					// A 10-pixel horizontal drag adds 4 degrees of yaw.
					xDelta = xDelta + (touch.deltaPosition.x * leftRightSpeed);
					yDelta = yDelta + (touch.deltaPosition.y * upDownSpeed);
					yDelta = Mathf.Clamp (yDelta, -90, 90);
					transform.eulerAngles = new Vector3 (0, xDelta, 0);
					break;
				}
			}
			isRotated = false;
		}
	}
}
