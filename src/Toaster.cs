/*
 * Shows one toast at a time, parented to the Game object and placed at the camera manager's
 * position. Show destroys any current toast and stops all coroutines on this component before
 * building a new one, then optionally schedules a fade-out and destroy. ShowLoading appends the
 * scene loader's progress as a percentage and refreshes it every 0.1 seconds while a toast exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Toaster : MonoBehaviour {

    [SerializeField] private GameObject toastPrefab;
    private GameObject toast;
    private Fading toastFader;
    private CameraManager cameraManager;
    private SceneLoader sceneLoader;

    private void Awake () {
        cameraManager = Game.Instance.CameraManager;
        sceneLoader = Game.Instance.SceneLoader;
    }

    public void ShowLoading(string message, float delay = 0) {
        Show(message + GetLoadingProgress(), delay);
        StartCoroutine(LoadingProgressUpdater(message, 0.1f));
    }

    private string GetLoadingProgress() {
        // A progress of 0.4567 formats as "45.67%".
        return (sceneLoader.LoadingProgress * 100).ToString("0.00") + "%";
    }

    private IEnumerator LoadingProgressUpdater(string message, float updateInterval) {
        // The loop ends once the toast is destroyed; the inner check skips the update if that
        // happened during the wait.
        while(toast != null) {
            yield return new WaitForSeconds(updateInterval);
            if (toast) {
                toast.GetComponentInChildren<Text>().text = message + GetLoadingProgress();
            }
        }
    }

	public void Show(string message, float delay = 0) {
        if (toast != null) {
            Destroy(toast);
            // Stopping coroutines also cancels a pending Hide, so the old timer cannot destroy the
            // new toast.
            StopAllCoroutines();
        }

        CreateToast(message);

        if (delay > 0) {
            StartCoroutine(Hide(delay));
        }
    }

    private void CreateToast(string message) {
        toast = Instantiate(toastPrefab);
        toast.transform.SetParent(Game.Instance.transform);

        toast.GetComponentInChildren<Text>().text = message;
        toast.transform.position = cameraManager.transform.position;

        toastFader = toast.GetComponentInChildren<Fading>();
        toastFader.FadeIn();
    }

    private IEnumerator Hide(float delay) {
        yield return new WaitForSeconds(delay);
        
        if (toast) {
            toastFader.FadeOut();
            yield return new WaitForSeconds(toastFader.fadeDuration);
            Destroy(toast);
        }
    }
}
