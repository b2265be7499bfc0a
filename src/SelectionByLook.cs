/*
 * Selects a button by gaze: StartSelection grows a progress bar to full scale over
 * selectionDuration with iTween, and when the tween completes the selected button's onClick fires.
 * A static instance ID acts as a lock shared by every instance, so only one can be selecting at a
 * time. StopSelection, also called on disable, cancels the tween, releases the lock and empties
 * the bar.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class SelectionByLook : MonoBehaviour {
    [SerializeField] private float selectionDuration;
    [SerializeField] private Button selectedButton;
    [SerializeField] private GameObject progressBar;
    [SerializeField] private bool clearAfterCompleteSelection = true;
    /// <summary>
    /// Static, so it is shared across all instances; null means no instance is selecting.
    /// </summary>
    private static int? selectingInstanceID;
    private Button buttonComponent;

    private void Awake() {
        if (progressBar == null || selectedButton == null) {
            Debug.LogError("Important references (progressBar and/or selectedButton) are missing in button: " + gameObject.name);
        }
        
        buttonComponent = GetComponent<Button>();
    }

    private void OnDisable() {
        StopSelection();
    }

    public void StartSelection() {            
        if (selectingInstanceID != null || !PlatformSwitcher.instance.IsSelectionByLookAllowed) {
            return;
        }

        // The lock is claimed before the interactable check, so a non-interactable button starts
        // no tween but still holds the lock until StopSelection or OnDisable releases it.
        selectingInstanceID = GetInstanceID();

        if (buttonComponent.IsInteractable()) {
            ClearProgressBar();
            // iTween sends OnSelectionComplete to this GameObject when the bar reaches scale one.
            iTween.ScaleTo(progressBar, iTween.Hash("scale", Vector3.one, "time", selectionDuration, "easetype", iTween.EaseType.easeInOutSine, "oncomplete", "OnSelectionComplete", "oncompletetarget", gameObject));
        }
    }

    public void StopSelection() {
        if (selectingInstanceID != GetInstanceID() || selectingInstanceID == null || !PlatformSwitcher.instance.IsSelectionByLookAllowed) {
            return;
        }

        iTween.Stop(progressBar);
        selectingInstanceID = null;
        ClearProgressBar();
    }

    private void OnSelectionComplete() {
        selectedButton.onClick.Invoke();
        selectingInstanceID = null;

        if (clearAfterCompleteSelection) {
            ClearProgressBar();
        }
    }
    
    public void ClearProgressBar() {
        if (progressBar != null) {
            // A zero X scale collapses the bar horizontally, which the tween then grows back to
            // one.
            progressBar.transform.localScale = new Vector3(0f, 1f, 1f);
        }
    }
}
