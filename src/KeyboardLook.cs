/*
 * Arrow keys snap the view to one of four horizontal directions. If an enabled MouseLook is on the
 * same object, it is told to turn to a yaw angle: forward 0, right 90, back 180, left 270.
 * Otherwise the local rotation is set directly to face the direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeyboardLook : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// These checks are separate ifs, so if several arrows go down in one frame each rotation
		// runs in order and the right arrow wins.
		if (Input.GetKeyDown (KeyCode.UpArrow)) {
			RotateLook (Vector3.forward);
		}
		if (Input.GetKeyDown (KeyCode.DownArrow)) {
			RotateLook (Vector3.back);
		}
		if (Input.GetKeyDown (KeyCode.LeftArrow)) {
			RotateLook (Vector3.left);
		}
		if (Input.GetKeyDown (KeyCode.RightArrow)) {
			RotateLook (Vector3.right);
		}
	}


	private void RotateLook(Vector3 direction){
		Debug.Log ("Rotate look");
		MouseLook mlook = GetComponent<MouseLook>();
		if (mlook != null && mlook.enabled) {
			float angle;
			if (direction == Vector3.back) {
				angle = 180f;
			} else if (direction == Vector3.left) {
				angle = 270f;
			} else if (direction == Vector3.right) {
				angle = 90f;
			} else {
				angle = 0f;
			}
			mlook.RotateToAngle (angle);
		} else {
			// LookRotation with the default up axis gives Vector3.left a yaw of -90, the same
			// heading as MouseLook's 270.
			transform.localRotation = Quaternion.LookRotation (direction);
		}
	}
}
