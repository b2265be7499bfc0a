/*
 * Builds small scenes on the Ending scene with a chosen start platform, then checks what
 * PlatformSwitcher turns on for each platform, mode and headset, and how selection by look, gaze
 * tinting, trigger clicks and throws, decision colliders and the web button behave.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Xunit;
using Platform = PlatformSwitcher.Platform;

public class PlatformTests : Play {

	/// <summary>
	/// Names of the cameras FindObjectsOfType returns, taken by the asserts as the ones switched
	/// on.
	/// </summary>
	static string[] ActiveCameras() {
		return Object.FindObjectsOfType<Camera>().Select(c => c.name).ToArray();
	}

	[Fact]
	public void PlatformTurnsOnItsCameraInputAndLookAndTheModeSelectorMovesOn() {
		OnPlatform(Platform.Standalone, () => Scenes.Make("Selector", null, typeof(InitialModeSelector)));
		Assert.Equal(new[] { "StandardCamera" }, ActiveCameras());
		Assert.True(EventSystem.current.enabled);
		Assert.True(Get<MouseLook>("StandardCamera").enabled);
		Assert.False(Get<TouchLook>("StandardCamera").enabled);
		Host.Run(0.1f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		// The next platform is applied when a scene loads, so Mobile and its TouchLook only show
		// after Test is loaded again.
		PlatformSwitcher.instance.SelectNextScenePlatform(Platform.Mobile);
		Host.LoadScene("Test");
		Host.Run(0.1f);
		Assert.Equal("Test", SceneManager.GetActiveScene().name);
		Assert.True(Get<TouchLook>("StandardCamera").enabled);
		Assert.Equal("Drag to look around.", PlatformSwitcher.instance.HelpMessage);
		Get<InitialModeSelector>("Selector").SelectVRMode();
		// After 1.5 s in VR mode only the Cardboard camera is left and the event system is off;
		// selection by look is then allowed until a remote controller takes over.
		Host.Run(1.5f);
		Assert.Equal(new[] { "CardboardCamera" }, ActiveCameras());
		Assert.False(EventSystem.current.enabled);
		Assert.True(PlatformSwitcher.instance.IsSelectionByLookAllowed);
		PlatformSwitcher.instance.ActivateRemoteController();
		Assert.False(PlatformSwitcher.instance.IsSelectionByLookAllowed);
	}

	/// <summary>
	/// Each row gives the mode chosen, the next platform asked for, whether a headset is present,
	/// and the platform that results: for example, normal mode with CardboardVR asked for becomes
	/// Mobile.
	/// </summary>
	[Theory]
	[InlineData(false, Platform.CardboardVR, false, Platform.Mobile)]
	[InlineData(true, Platform.Mobile, false, Platform.CardboardVR)]
	[InlineData(true, Platform.Vive, false, Platform.Standalone)]
	[InlineData(false, Platform.Standalone, true, Platform.Vive)]
	public void PlatformFollowsTheChosenModeAndTheHeadset(bool vr, Platform next, bool headset, Platform expected) {
		OnPlatform(Platform.Mobile);
		if (vr) {
			PlatformSwitcher.instance.SelectVRMode();
		} else {
			PlatformSwitcher.instance.SelectNormalMode();
		}
		PlatformSwitcher.instance.SelectNextScenePlatform(next);
		// Set before LoadScene; the platform checked below is the one picked at that load.
		Host.HmdPresent = headset;
		Host.LoadScene("Test");
		Assert.Equal(expected, PlatformSwitcher.instance.ActivePlatform);
	}

	/// <summary>
	/// Makes a button with SelectionByLook, a one second selection time and a Bar child as its
	/// progress bar; Host.Set hands back its target, so the last call returns the SelectionByLook.
	/// </summary>
	static SelectionByLook LookButton(string label, System.Action clicked) {
		Button button = Scenes.MakeButton(null, label, () => clicked(), typeof(SelectionByLook));
		GameObject bar = Scenes.Make("Bar", button.transform);
		bar.transform.localScale = new Vector3(0f, 1f, 1f);
		SelectionByLook look = button.GetComponent<SelectionByLook>();
		Host.Set(look, "selectionDuration", 1f);
		Host.Set(look, "selectedButton", button);
		return Host.Set(look, "progressBar", bar);
	}

	[Fact]
	public void LookingAtAButtonFillsItsBarThenClicksItOnce() {
		int yes = 0, no = 0;
		SelectionByLook look = null, other = null;
		OnPlatform(Platform.Gear, () => {
			look = LookButton("Yes", () => yes++);
			other = LookButton("No", () => no++);
		});
		Host.Frame();
		look.StartSelection();
		// Both buttons are started, yet only the first one clicks in the runs below.
		other.StartSelection();
		Host.Run(0.5f);
		Transform bar = look.transform.GetChild(1);
		// Halfway through the one second selection, the bar's x scale, which is its fill, is about
		// half.
		Assert.InRange(bar.localScale.x, 0.4f, 0.6f);
		Host.Run(0.6f);
		Assert.Equal(new[] { 1, 0 }, new[] { yes, no });
		Assert.Equal(0f, bar.localScale.x);
		look.StartSelection();
		Host.Run(0.5f);
		// Stopping at half time empties the bar, and no click follows even a full second later.
		look.StopSelection();
		Host.Run(1f);
		Assert.Equal(1, yes);
		Assert.Equal(0f, bar.localScale.x);
	}

	[Fact]
	public void GazeTintsTheImageGrayAndBackToWhite() {
		OnPlatform(Platform.CardboardVR, () => {
			Scenes.Make("Highlighter", null, typeof(Highlighter));
			Scenes.Make("Picture", null, typeof(Image));
		});
		Image image = Get<Image>("Picture");
		IGvrGazePointer pointer = GazeInputModule.gazePointer;
		Assert.Same(Get<Highlighter>("Highlighter"), pointer);
		pointer.OnGazeStart(null, image.gameObject, Vector3.zero, true);
		// Gaze start tints the image to 0.3 grey, and gaze exit puts it back to white.
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f), image.color);
		pointer.OnGazeExit(null, image.gameObject);
		Assert.Equal(Color.white, image.color);
	}

	[Fact]
	public void TriggerClicksTheGazedItemAndThrowsAndDecisionCollidersShrink() {
		int clicks = 0;
		OnPlatform(Platform.Vive, () => {
			VRInteractiveItem item = Scenes.Make("Item", null, typeof(VRInteractiveItem)).GetComponent<VRInteractiveItem>();
			item.OnClick += () => clicks++;
			GameObject origin = Scenes.Make("Origin", null);
			// The origin is turned 90 degrees about y, so the velocity (0, 0, 2) given below in
			// the hand's frame comes out along world x as (2, 0, 0).
			origin.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			GameObject hand = Scenes.Make("Hand", origin.transform, typeof(Rigidbody), typeof(TriggerController), typeof(SteamVR_TestThrow));
			Host.Set(hand.GetComponent<TriggerController>(), "vrEyeRaycaster", Host.Set(Scenes.Make("Eye", null, typeof(VREyeRaycaster)).GetComponent<VREyeRaycaster>(), "m_CurrentInteractible", item));
			hand.GetComponent<SteamVR_TrackedObject>().index = SteamVR_TrackedObject.EIndex.Device1;
			hand.GetComponent<SteamVR_TestThrow>().prefab = Host.Prefab(() => new GameObject("Ball", typeof(Rigidbody)));
			hand.GetComponent<SteamVR_TestThrow>().attachPoint = hand.GetComponent<Rigidbody>();
			// A 200 by 60 rect gives a collider of 180 by 40 by 0.01, which is 20 less on each
			// side.
			Scenes.Make("Answer", null, typeof(RectTransform), typeof(BoxCollider), typeof(DecisionItem)).GetComponent<RectTransform>().rect = new Rect(0f, 0f, 200f, 60f);
		});
		Host.Frame();
		Assert.Equal(new Vector3(180f, 40f, 0.01f), Get<BoxCollider>("Answer").size);
		// Press clicks the gazed item once; touch spawns a ball held to the hand's rigidbody by a
		// FixedJoint.
		Host.SetController(1, pressDown: true, touchDown: true);
		Host.Frame();
		Assert.Equal(1, clicks);
		GameObject ball = Host.Find("Ball(Clone)");
		Assert.Same(Get<Rigidbody>("Hand"), ball.GetComponent<FixedJoint>().connectedBody);
		// Releasing the touch removes the joint and gives the ball the controller's velocity.
		Host.SetController(1, touchUp: true, velocity: new Vector3(0f, 0f, 2f));
		Host.Frame();
		Assert.Null(ball.GetComponent<FixedJoint>());
		Assert.Equal(new Vector3(2f, 0f, 0f), ball.GetComponent<Rigidbody>().velocity);
		// The thrown ball still exists at 14.9 s and is gone by 15.1 s; a destroyed Object
		// converts to false.
		Host.Run(14.9f);
		Assert.True(ball);
		Host.Run(0.2f);
		Assert.False(ball);
		// With nothing gazed at, pressing again clicks nothing.
		Host.Set(Get<VREyeRaycaster>("Eye"), "m_CurrentInteractible", null);
		Host.SetController(1, pressDown: true);
		Host.Frame();
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void WebButtonOpensTheUrlWithAToastOnViveAndIsOffOnGear() {
		// A headset is present from the start, which the test name ties to Vive.
		Host.HmdPresent = true;
		OnPlatform(Platform.Standalone, () => Scenes.MakeButton(null, "Web", null, typeof(WebOpeningButton)));
		Host.Frame();
		Assert.True(Get<Button>("Web").interactable);
		Get<WebOpeningButton>("Web").OpenWeb("https://example.org/");
		Assert.Equal("https://example.org/", Host.OpenedUrl);
		Assert.Equal("Kickstarer page was opened in your internet browser", Host.Find("Toast(Clone)").GetComponentInChildren<Text>().text);
		Host.Run(5.4f);
		Assert.Null(Host.Find("Toast(Clone)"));
		// On Gear, after reloading, the web button is switched off.
		PlatformSwitcher.instance.SelectNextScenePlatform(Platform.Gear);
		Host.LoadScene("Test");
		Host.Frame();
		Assert.False(Get<Button>("Web").interactable);
	}
}
