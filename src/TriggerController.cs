/*
 * Turns a SteamVR controller's trigger press into a click on whatever the eye raycaster currently
 * gazes at.
 */
using UnityEngine;
using VRStandardAssets.Utils;

[RequireComponent(typeof(SteamVR_TrackedObject))]
public class TriggerController : MonoBehaviour {

    private SteamVR_TrackedObject trackedObject;
    [SerializeField] private VREyeRaycaster vrEyeRaycaster;

	private void Awake () {
        trackedObject = GetComponent<SteamVR_TrackedObject>();
	}

    private void Update() {
        // The device is looked up each frame by the tracked object's index, and GetPressDown is
        // true only on the frame the trigger goes down, so a held trigger clicks once.
        SteamVR_Controller.Device device = SteamVR_Controller.Input((int)trackedObject.index);

        if (device.GetPressDown(SteamVR_Controller.ButtonMask.Trigger)) {
            TriggerClick();
        }
    }

    private void TriggerClick() {
        Debug.Log("Controller trigger pressed down");
        // Clicks whatever the eye raycaster currently has under gaze, if anything.
        if (vrEyeRaycaster.CurrentInteractible != null) {
            vrEyeRaycaster.CurrentInteractible.Click();
        }
    }
}
