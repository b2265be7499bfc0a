/*
 * Enables its button only where the platform switcher allows redirecting to the web, and opens a
 * given URL, first showing a five-second toast on the Vive platform.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class WebOpeningButton : MonoBehaviour {

    private Button buttonComponent;

    private void Start() {
        buttonComponent = GetComponent<Button>();
        buttonComponent.interactable = PlatformSwitcher.instance.IsRedirectToWebAllowed;
    }

    public void OpenWeb(string url) {
        if (PlatformSwitcher.instance.ActivePlatform == PlatformSwitcher.Platform.Vive) {
            Game.Instance.Toaster.Show("Kickstarer page was opened in your internet browser", 5f);
        }

        Application.OpenURL(url);
    }
}
