/*
 * Each frame turns this object part of the way toward the active main camera's rotation, with
 * frame time times damping as the Slerp fraction.
 */
using UnityEngine;

public class SmoothLookAtCamera : MonoBehaviour {

    [SerializeField] private bool onlyAroundY;
    [SerializeField] private int damping = 6;
    private Camera camera;

    private void Start () {
        camera = Game.Instance.CameraManager.ActiveMainCamera;
    }

    private void Update() {
        Quaternion rotation = camera.transform.rotation;

        if (onlyAroundY) {
            // With onlyAroundY, only the y and w components of the camera rotation are kept.
            rotation.x = 0f;
            rotation.z = 0f;
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
    }
}
