/*
 * Turns this object to face the main camera, taken once at Start, and can repeat this every frame.
 */
using UnityEngine;

public class RotateToCamera : MonoBehaviour {

	[SerializeField]
	private bool flipAroundXAxis;

	[SerializeField]
	private bool flipAroundYAxis;

	[SerializeField]
	private bool updateEveryFrame;

	[SerializeField]
	private bool clearX;

	[SerializeField]
	private bool clearY;

	[SerializeField]
	private bool clearZ;

	private Camera camera;

	private void Start() {
		camera = Game.Instance.CameraManager.ActiveMainCamera;
		Rotate();
	}

	private void Update() {
		if (updateEveryFrame) {
			Rotate();
		}
	}

	public void Rotate() {
		transform.LookAt(camera.transform, Vector3.up);

		// Clearing chosen local angles before the flips keeps the flips intact. Example: clearX
		// and clearZ leave only yaw, so the object stays upright.
		Vector3 rotation = transform.localEulerAngles;
		float x = clearX ? 0f : rotation.x; 
		float y = clearY ? 0f : rotation.y; 
		float z = clearZ ? 0f : rotation.z; 

		transform.localEulerAngles = new Vector3(x, y, z);

		if (flipAroundYAxis) {
			transform.RotateAround(transform.position, Vector3.up, 180f);
		}
		if (flipAroundXAxis) {
			transform.RotateAround(transform.position, Vector3.right, 180f);
		}
	}
}
