using UnityEngine;

/// <summary>
/// The mouse turns the view: "Mouse X" the heading, "Mouse Y" the pitch.
/// </summary>
public class MouseLook : MonoBehaviour {

	[SerializeField]
	private float sensitivity = 2.0f;

	private float heading;
	private float pitch;

	void Update() {
		heading += Input.GetAxis("Mouse X") * sensitivity;
		pitch -= Input.GetAxis("Mouse Y") * sensitivity;
		transform.localRotation = Quaternion.Euler(pitch, heading, 0f);
	}

	/// <summary>
	/// Heading in degrees: 0 forward, 90 right, 180 back, 270 left.
	/// </summary>
	public void RotateToAngle(float angle) {
		heading = angle;
		transform.localRotation = Quaternion.Euler(pitch, heading, 0f);
	}
}
