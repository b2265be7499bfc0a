/*
 * Chooses which camera rig and input setup a scene uses, and answers platform questions for other
 * code. The platform, the Normal/VR mode and the remote-controller flag are static, so they carry
 * over from one scene to the next. Each new instance reads them in Awake and reconciles the
 * platform with the mode and with whether a headset is present. It then turns on one camera rig
 * and enables the matching UI and look input. The public flags and the help text are worked out
 * from the current platform on every read, so a change to the static state shows up at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Valve.VR;

public class PlatformSwitcher : MonoBehaviour {

	[SerializeField]
	private Platform initPlatform;

	[SerializeField]
	private GameObject cameraGear;

	[SerializeField]
	private GameObject cameraCardboard;

	[SerializeField]
	private GameObject cameraVive;

	[SerializeField]
	private GameObject cameraStandard;

	[SerializeField]
	private HelpInfo help;

	private GameObject activeCamera;

	private MyReticle reticle;

	private SceneLoader sceneLoader;

	/// <summary>
	/// Starts as Unselected only on the first load, when Awake takes the inspector value instead.
	/// Later scenes keep whatever was stored here, for example by SelectNextScenePlatform.
	/// </summary>
	private static Platform platform = Platform.Unselected;

	private Platform[] platformsWithModeSelection = new Platform[] {
		Platform.Mobile,
		Platform.CardboardVR,
		Platform.Unselected,
	};
	private Platform[] platformsWithSelectionByLook = new Platform[] {
		Platform.Vive,
		Platform.CardboardVR,
		Platform.Gear,
	};

	private Platform[] platformsWithStandardInput = new Platform[] { 
		Platform.Mobile, 
		Platform.Standalone,
		Platform.Unselected
	};

	private Platform[] paltformsWithVrMenu = new Platform[] {
		Platform.Vive,
		Platform.Gear,
		Platform.CardboardVR,
	};

	private static bool isRemoteControllerActive;

	public bool IsRemoteControllerActive {
		get {
			return isRemoteControllerActive;
		}
	}


	public bool IsModeSelectionAllowed {
		get {
			return platformsWithModeSelection.Contains(platform);
		}
	}

	/// <summary>
	/// All three conditions must hold: a mode other than Normal (NotSelected also passes), no
	/// active remote controller, and a platform in the look-selection list. Example: Vive in VR
	/// mode gives true until ActivateRemoteController is called.
	/// </summary>
	public bool IsSelectionByLookAllowed {
		get {
			return selectedMode != Mode.Normal 
				&& isRemoteControllerActive == false
				&& platformsWithSelectionByLook.Contains(platform);
		}
	}

	public bool IsVrMenuAllowed  {
		get {
			return paltformsWithVrMenu.Contains(platform);
		}
	}

	public bool IsRedirectToWebAllowed {
		get {
			return platform != Platform.Gear;
		}
	}

	private static Mode selectedMode = Mode.NotSelected;

	public static PlatformSwitcher instance;

	public Platform ActivePlatform {
		get {
			return platform;
		}
		set {
			platform = value;
		}
	}

	public string HelpMessage {
		get {
			return SelectHelpMessage();
		}
	}

	private void Awake() {
		sceneLoader = Game.Instance.SceneLoader;
		Debug.Log("platform:" + platform);
		
		if(platform == Platform.Unselected)
		{
			platform = initPlatform;
		}

		// The order matters here. SelectPlatform must settle the platform before SetUpPlatform
		// picks a camera, and SetUpStandardInput reads activeCamera, which SetUpPlatform sets.
		SelectPlatform();
		SetUpPlatform();
		SetUpStandardInput();

		instance = this;

		// In VR mode the first MouseLook found anywhere in the scene is switched off, not just one
		// on the active camera.
		if (selectedMode == Mode.VR) {
			MouseLook mouseLook = FindObjectOfType<MouseLook>();
			if (mouseLook) {
				mouseLook.enabled = false;
			}
		}
	}

	public void SelectNormalMode() {
		selectedMode = Mode.Normal;
	}

	public void SelectVRMode() {
		selectedMode = Mode.VR;
	}

	public void SelectNextScenePlatform(Platform nextPlatform) {
		platform = nextPlatform;
	}

	private void SelectPlatform() {
		// Each check sees the result of the one before it. Example: Standalone with a headset
		// detected becomes Vive; the last check then queries the headset again and keeps Vive
		// while it is still found.
		if (selectedMode == Mode.Normal && platform == Platform.CardboardVR) {
			platform = Platform.Mobile;
		}
		if(selectedMode == Mode.VR && platform == Platform.Mobile) {
			platform = Platform.CardboardVR;
		}
		if(platform == Platform.Standalone && IsHmdPresent()) {
			platform = Platform.Vive;
		}
		if(platform == Platform.Vive && !IsHmdPresent()) {
			platform = Platform.Standalone;
		}
	}

	private void SetUpPlatform() {
		DeactivateAll();
		// Gear and Vive force VR mode and Standalone forces Normal mode. CardboardVR and Mobile
		// keep whatever mode was already selected.
		switch (platform) {
			case Platform.Gear:
				SelectVRMode();
				ActivateCamera(cameraGear);
				break;

			case Platform.CardboardVR:
				ActivateCamera(cameraCardboard);
				break;

			case Platform.Vive:
				SelectVRMode();
				ActivateCamera(cameraVive);
				Screen.fullScreen = false;
				break;

			case Platform.Standalone:
				SelectNormalMode();
				ActivateCamera(cameraStandard);
				Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
				break;

			case Platform.Mobile:	
				ActivateCamera(cameraStandard);
				break;
		}
		// This covers Unselected, which has no case, and a platform whose camera field is empty,
		// because ActivateCamera ignores null.
		if (activeCamera == null) {
			ActivateCamera(cameraStandard);
		}
		reticle = activeCamera.GetComponentInChildren<MyReticle>();
	}

	private void ActivateCamera(GameObject cameraGameObject) {
		if (cameraGameObject) {
			cameraGameObject.SetActive(true);
			activeCamera = cameraGameObject;
		}
	}

	private void DeactivateAll() {
		// Clearing activeCamera lets SetUpPlatform tell whether any camera was switched on
		// afterwards.
		activeCamera = null;
		if (cameraGear) cameraGear.SetActive(false);
		if (cameraCardboard) cameraCardboard.SetActive(false);
		if (cameraVive) cameraVive.SetActive(false);
		if (cameraStandard) cameraStandard.SetActive(false);
	}

	private void SetUpStandardInput() {
		// UI events run only on Mobile, Standalone and Unselected. Mouse look runs only on
		// Standalone and touch look only on Mobile, and only for components on the active camera
		// object itself.
		EventSystem.current.enabled = platformsWithStandardInput.Contains(platform);

		MouseLook mouseLook = activeCamera.GetComponent<MouseLook>();
		if (mouseLook) {
			mouseLook.enabled = (platform == Platform.Standalone);
		}

		TouchLook touchLook = activeCamera.GetComponent<TouchLook>();
		if (touchLook) {
			touchLook.enabled = (platform == Platform.Mobile);
		}	
	}

	private void DisableAndroidVRMode() {
		if (cameraCardboard) {
			GvrViewer gvrViewer = cameraCardboard.GetComponent<GvrViewer>();
			if (gvrViewer) {
				gvrViewer.VRModeEnabled = false;
			}
			else Debug.LogError("Cannot disable cardboard VR mode. GvrViewer component is missing.");
		}
	}

	private bool IsHmdPresent() {
		var isHmdPresent = OpenVR.IsHmdPresent();
		if (!isHmdPresent) {
			Debug.Log("IsHmdPresent: headset not detected");
		} else {
			Debug.Log("IsHmdPresent: headset was detected");
		}
		return isHmdPresent;
	}

	public void ActivateRemoteController() {
		isRemoteControllerActive = true;
	}

	public void DisableRemoteController() {
		isRemoteControllerActive = false;
	}

	private string SelectHelpMessage() {
		// The three headset platforms share the VR text, and Unselected falls through to the
		// default.
		switch (platform) {
			case Platform.Gear:
			case Platform.Vive:
			case Platform.CardboardVR:
				return help.vrInfo;
				
			case Platform.Standalone:
				return help.lookInfo;

			case Platform.Mobile:
				return help.touchInfo;

			default:
				return string.Empty;
		}
	}

	private enum Mode {
		NotSelected, Normal, VR,
	}

	public enum Platform {
		Gear, Vive, CardboardVR, Standalone, Mobile, Unselected,
	}

	[System.Serializable]
	private class HelpInfo {
		public string touchInfo;
		public string lookInfo;
		public string vrInfo;
	}
}
