/*
 * Reports whether this object's BoxCollider is visible from the camera manager's active main
 * camera, caching both references in Awake.
 */
using UnityEngine;

public class ReticleTarget : MonoBehaviour {

	private BoxCollider collider;

	private CameraManager cameraManager;

	public bool IsVisible {
		get {
			return collider.IsVisibleFrom(cameraManager.ActiveMainCamera);
		}
	}

	private void Awake() {
		cameraManager = Game.Instance.CameraManager;
		collider = GetComponent<BoxCollider>();
	}
}
