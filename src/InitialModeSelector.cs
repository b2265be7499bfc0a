/*
 * Start-screen choice between normal and Cardboard VR. Each button sets the next scene's platform
 * and the mode on the shared PlatformSwitcher, then asks SceneLoader to move to the next scene.
 * When mode selection is not allowed, Start goes to the next scene at once without fading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class InitialModeSelector : MonoBehaviour {

	private SceneLoader sceneLoader;

	void Start () {
        sceneLoader = Game.Instance.SceneLoader;
        if (!PlatformSwitcher.instance.IsModeSelectionAllowed) {
            sceneLoader.StartNextSceneWithoutFading();
        }
	}

    public void SelectNormalMode() {
        // The platform and mode are set before the scene change is requested, so the next scene
        // sees the choice.
        PlatformSwitcher.instance.SelectNextScenePlatform(PlatformSwitcher.Platform.Mobile);
        PlatformSwitcher.instance.SelectNormalMode();
        sceneLoader.StartNextSceneTimeOut(0);
    }

    public void SelectVRMode() {
        PlatformSwitcher.instance.SelectNextScenePlatform(PlatformSwitcher.Platform.CardboardVR);
        PlatformSwitcher.instance.SelectVRMode();
        sceneLoader.StartNextSceneTimeOut(0);
    }
}
