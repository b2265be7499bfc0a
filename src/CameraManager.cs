/*
 * Moves the camera rig to a point while keeping its starting height as eye level. It also exposes
 * the fade component and the camera currently in use.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	[SerializeField]
	private CameraFade cameraFade;

	private float heightOfEyes;

	void Awake() {
		heightOfEyes = transform.position.y;
	}

	public Camera ActiveMainCamera {
		get { 
			return this.SelectActiveMainCamera();
		}
	}

	public CameraFade CameraFade {
		get {
			return cameraFade;
		}
	}

	/// <summary>
	/// With a starting y of 1.6, MoveTo((2, 0, 5)) places the rig at (2, 1.6, 5).
	/// </summary>
	public void MoveTo(Vector3 position) {
		this.transform.position = new Vector3(position.x, position.y + heightOfEyes, position.z);
	}

	/// <summary>
	/// A camera on an active MyReticle child is preferred. If reticles exist but none has a camera,
	/// the result is null; with no reticles, the first active child camera is returned.
	/// </summary>
	private Camera SelectActiveMainCamera() {
		MyReticle[] reticles = this.GetComponentsInChildren<MyReticle>(false);
		if (reticles.Length > 0) {
			foreach (MyReticle reticle in reticles) {
				Camera joinedCamera = reticle.gameObject.GetComponent<Camera>();
				if (joinedCamera) {
					return joinedCamera;
				}
			}
		} else {
			return this.GetComponentInChildren<Camera>(false);
		}
		return null;
	}
}
