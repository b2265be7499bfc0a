/*
 * Runs the start and pause menu. Only one panel is shown at a time because every Activate method
 * first calls DeactivateAllPanels. The static currentGameProgress decides between the pause panel
 * and the start panel; it survives scene loads, so setting it before the menu opens brings up the
 * pause options. The save and load panels refresh slot labels from ProgressManager as they open.
 * Loading, continuing or going back to a scene shows a waiting panel, hides the background and
 * shows a toast. Awake caches the managers from Game.Instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{

    [SerializeField]
    private GameObject startPanel;
    [SerializeField]
    private GameObject pausePanel;
    [SerializeField]
    private GameObject savePanel;
    [SerializeField]
    private GameObject loadPanel;
    [SerializeField]
    private GameObject creditsPanel;
    [SerializeField]
    private GameObject leftSide;
    [SerializeField]
    private GameObject rightSide;
    [SerializeField]
    private GameObject waitingPanel;
    [SerializeField]
    private Button initialContinueButton;
    [SerializeField]
    private Button initialLoadButton;
    [SerializeField]
    private Button exitButton;
    [SerializeField]
    private GameObject helpInfo;

    /// <summary>
    /// Null means no game in progress: the start panel opens instead of the pause panel, and
    /// SaveGame does nothing.
    /// </summary>
    private static GameProgress currentGameProgress;
    private ProgressManager progressManager;
    private CameraManager cameraManager;
    private CameraFade cameraFade;
    private SceneLoader sceneLoader;

    readonly string emptySlotLabel = "Empty slot";

    void Awake()
    {
        progressManager = Game.Instance.ProgressManager;
        sceneLoader = Game.Instance.SceneLoader;
        cameraFade = Game.Instance.CameraManager.CameraFade;
        cameraManager = Game.Instance.CameraManager;
    }

    void Start()
    {
        ActivateBackground();
        if (currentGameProgress != null)
        {
            ActivatePausePanel();
        }
        else
        {
            ActivateStartPanel();
        }

        // Continue shows only when an autosave exists, and Load only when saved games exist.
        initialContinueButton.gameObject.SetActive(progressManager.HasAutosave);
        initialLoadButton.gameObject.SetActive(progressManager.HasSavedGames);
        exitButton.gameObject.SetActive(PlatformSwitcher.instance.ActivePlatform == PlatformSwitcher.Platform.Standalone);

        SetUpHelpInfo();
    }

    private void SetUpHelpInfo() {
        string helpText = PlatformSwitcher.instance.HelpMessage;
        // An empty help message hides the help box instead of showing an empty one.
        if (helpText.Length > 0) {
            helpInfo.GetComponentInChildren<Text>().text = helpText;
            helpInfo.SetActive(true);
        }
        else {
            helpInfo.SetActive(false);
        }
    }

    void Update()
    {
        // Escape quits unless the active camera carries an OVRPlatformMenu, in which case that
        // component keeps the key.
        if (Input.GetKeyDown(KeyCode.Escape) && cameraManager.ActiveMainCamera.GetComponent<OVRPlatformMenu>() == null)
        {
            Quit();
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    //activation


    private void ActivateBackground()
    {
        leftSide.SetActive(true);
        rightSide.SetActive(true);
    }

    private void DeactivateBackground()
    {
        leftSide.SetActive(false);
        rightSide.SetActive(false);
    }

    public void ActivateStartPanel()
    {
        DeactivateAllPanels();
        startPanel.SetActive(true);
    }

    public void ActivatePausePanel()
    {
        DeactivateAllPanels();
        pausePanel.SetActive(true);
    }

    public void ActivateSavePanel()
    {
        DeactivateAllPanels();
        UpdateSlotLabels();
        savePanel.SetActive(true);
    }

    public void ActivateLoadPanel()
    {
        DeactivateAllPanels();
        UpdateSlotLabels();
        loadPanel.SetActive(true);
    }

    public void ActivateCreditsPanel()
    {
        DeactivateAllPanels();
        creditsPanel.SetActive(true);
    }

    private void ActivateWaitingPanel(string message = "")
    {
        DeactivateAllPanels();

        if (message.Length > 0)
        {
            waitingPanel.GetComponentInChildren<Text>().text = message;
        }

        DeactivateBackground();
        Game.Instance.Toaster.Show("Loading...", 0.0f);
        // The waiting panel then shows the same text as the help box.
        waitingPanel.GetComponentInChildren<Text>().text = helpInfo.GetComponentInChildren<Text>().text;
        // FadeIn reactivates the panel that DeactivateAllPanels just turned off, and fades it in
        // from transparent.
        waitingPanel.GetComponent<Fading>().FadeIn();
    }

    private void DeactivateAllPanels()
    {
        startPanel.SetActive(false);
        pausePanel.SetActive(false);
        savePanel.SetActive(false);
        loadPanel.SetActive(false);
        waitingPanel.SetActive(false);
        creditsPanel.SetActive(false);
    }

    //button listeners
    public void BackToPreviousPanel()
    {
        if (currentGameProgress != null)
        {
            ActivatePausePanel();
        }
        else
        {
            ActivateStartPanel();
        }
    }

    public void BackToPreviousScene()
    {
        ActivateWaitingPanel(string.Empty);
        // The waiting panel is shown before loading starts. Clearing the static progress
        // afterwards makes the menu act as if no game is running.
        progressManager.LoadFromGameProgress(currentGameProgress);
        currentGameProgress = null;
    }

    public void Continue()
    {
        // Does nothing when there is no autosave.
        if (progressManager.HasAutosave)
        {
            progressManager.LoadAutoSavedProgress();
            ActivateWaitingPanel(string.Empty);
        }
    }

    public void Restart()
    {
        progressManager.RestartScene();
    }

    //saving, loading, managing saves

    private void UpdateSlotLabels()
    {
        // Each slot's Index selects its entry in this array, so every slot index must lie within
        // it; a null entry marks an empty slot.
        GameProgress[] lastGameProgress = progressManager.GetSavedGameProgresses();
        // Passing true includes inactive children, so slots in the still-hidden save or load panel
        // are found; the callers activate the panel only after this.
        Component[] savingSlots = GetComponentsInChildren(typeof(SavingSlot), true);

        foreach (SavingSlot slot in savingSlots)
        {
            GameProgress gameProgress = lastGameProgress[slot.Index];
            UpdateSlotLabel(slot, gameProgress);
        }
    }

    private void UpdateSlotLabel(SavingSlot slot, GameProgress progress)
    {
        string sceneName;
        string savingDateTime;

        if (progress != null)
        {
            sceneName = progress.userReadableSceneName;
            // "g" is the general short date and time pattern of the current culture.
            savingDateTime = progress.savingDateTime.ToString("g");
        }
        else
        {
            sceneName = emptySlotLabel;
            savingDateTime = string.Empty;
        }

        // An empty slot stays clickable only on a saving slot; e.g. an empty slot is interactable
        // in the save panel but disabled in the load panel.
        bool slotActive = progress != null || slot.IsSavingSlot;

        slot.GetComponent<Button>().interactable = slotActive;
        slot.UpdateSceneName(sceneName);
        slot.UpdateDateTime(savingDateTime);
    }

    public void SaveGame(int selectedSavingSlotIndex)
    {
        if (currentGameProgress != null)
        {
            progressManager.SaveToSlot(selectedSavingSlotIndex, currentGameProgress);
            // Labels are refreshed right away so the slot just written shows its new scene name
            // and time.
            UpdateSlotLabels();
        }
    }

    public void LoadGame(int selectedSavingSlotIndex)
    {
        ActivateWaitingPanel(string.Empty);
        progressManager.LoadFromSlot(selectedSavingSlotIndex);
    }

    /// <summary>
    /// Static, so the game scene can set it before the menu scene loads.
    /// </summary>
    public static void SetCurrentGameProgress(GameProgress gameProgress)
    {
        currentGameProgress = gameProgress;
    }
}
