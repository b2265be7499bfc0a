/*
 * Turns the object so its forward axis points away from the main camera, so its front side faces
 * the viewer. It does this at Start and, if updateEveryFrame is set, every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LookAtCamera : MonoBehaviour {
	[SerializeField]
	private bool ignoreRotationAroundX;
	[SerializeField]
	private bool updateEveryFrame = true;

	void Start(){
		Look ();
	}

	void Update () {
		if (updateEveryFrame) {
			Look ();
		}
	}

	private void Look(){
		float oldAngle = transform.localEulerAngles.x;
		// Aims at the camera position mirrored through the object: with the object at (0,0,5) and
		// the camera at the origin, it looks at (0,0,10).
		transform.LookAt (2 * transform.position - Camera.main.transform.position);
		// Restores the previous local X angle, so only yaw and roll follow the camera.
		if (ignoreRotationAroundX) {
			transform.localEulerAngles = new Vector3 (oldAngle, 
				transform.localEulerAngles.y, 
				transform.localEulerAngles.z);
		}
	}
}
