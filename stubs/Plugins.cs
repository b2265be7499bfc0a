// Stand-ins for the VR plug-ins, which need their devices: SteamVR (Valve.VR.OpenVR,
// SteamVR_Controller, SteamVR_TrackedObject, ClickedEventArgs), Google VR (IGvrGazePointer,
// GvrReticle, GazeInputModule, GvrViewer), Oculus (OVRPlatformMenu) and the VR Standard Assets
// (VRStandardAssets.Utils). What a device would report, the host sets (UnityEngine.Host).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valve.VR {
	public static class OpenVR {
		/// <summary>False unless the host says a headset is attached.</summary>
		public static bool IsHmdPresent() {
			return Host.HmdPresent;
		}
	}
}

public class SteamVR_Controller {
	internal static Dictionary<int, Device> devices = new Dictionary<int, Device>();

	public class ButtonMask {
		public const ulong Trigger = 1ul << 33;
	}

	/// <summary>A controller's trigger for this frame; only the trigger is wired.</summary>
	public class Device {
		internal bool pressDown, touchDown, touchUp;
		public Vector3 velocity, angularVelocity;

		public bool GetPressDown(ulong buttonMask) { return pressDown && buttonMask == ButtonMask.Trigger; }
		public bool GetTouchDown(ulong buttonMask) { return touchDown && buttonMask == ButtonMask.Trigger; }
		public bool GetTouchUp(ulong buttonMask) { return touchUp && buttonMask == ButtonMask.Trigger; }
	}

	public static Device Input(int deviceIndex) {
		if (!devices.TryGetValue(deviceIndex, out Device device)) {
			devices[deviceIndex] = device = new Device();
		}
		return device;
	}
}

public class SteamVR_TrackedObject : MonoBehaviour {
	public enum EIndex { None = -1, Hmd = 0, Device1, Device2, Device3, Device4 }

	public EIndex index;
	public Transform origin;
}

public struct ClickedEventArgs {
}

public interface IGvrGazePointer {
	void OnGazeStart(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive);
	void OnGazeStay(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive);
	void OnGazeExit(Camera camera, GameObject targetObject);
}

/// <summary>Draws the gaze reticle in the plug-in; here it draws nothing.</summary>
public class GvrReticle : MonoBehaviour, IGvrGazePointer {
	public void OnGazeStart(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive) {
	}

	public void OnGazeStay(Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive) {
	}

	public void OnGazeExit(Camera camera, GameObject targetObject) {
	}
}

public class GazeInputModule : MonoBehaviour {
	public static IGvrGazePointer gazePointer;
}

public class GvrViewer : MonoBehaviour {
	public bool VRModeEnabled = true;
}

public class OVRPlatformMenu : MonoBehaviour {
}

namespace VRStandardAssets.Utils {
	public class VRInteractiveItem : MonoBehaviour {
		public event Action OnClick;

		public void Click() {
			if (OnClick != null) {
				OnClick();
			}
		}
	}

	/// <summary>The item under the gaze is the host's to set (m_CurrentInteractible).</summary>
	public class VREyeRaycaster : MonoBehaviour {
		[SerializeField] private VRInteractiveItem m_CurrentInteractible;

		public VRInteractiveItem CurrentInteractible {
			get { return m_CurrentInteractible; }
		}
	}
}
