/*
 * Handles scene transitions. It fades the camera in on start and after each level load, and loads
 * the next scene or a named scene asynchronously with activation held back. Every timed request
 * goes through StartSceneTimeOutCoroutine, which either starts a load into the shared
 * asyncSceneLoading field or reuses the one from PreloadNextScene. It then hands that load to
 * ActivateSceneWhenIsLoaded, which fades out once loading reaches 0.9 and then allows activation.
 * The next scene is the build index after the active one, wrapping to 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    [SerializeField]
    string userReadableSceneName;

    [SerializeField]
    float sceneDuration;

    [SerializeField]
    Color startingFadeInColor;

    [SerializeField]
    Color endingFadeOutColor;

    [SerializeField]
    SceneField firstScene;

    /// <summary>
    /// Set by PreloadNextScene and cleared when the preloaded operation is handed to activation, so
    /// that load is activated only once.
    /// </summary>
    bool isNextScenePreloaded = false;

    CameraFade cameraFade;
    CameraManager cameraManager;

    /// <summary>
    /// While this is non-null, StartSceneTimeOutCoroutine starts no new load.
    /// </summary>
    AsyncOperation asyncSceneLoading;

    public float LoadingProgress
    {
        // Reports 0 before any load starts. Unity holds progress at 0.9 while allowSceneActivation
        // is false.
        get { return asyncSceneLoading != null ? asyncSceneLoading.progress : 0f; }
    }

    public string CurrentSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }

    public string CurrentUserReadableSceneName
    {
        get { return userReadableSceneName; }
    }

    void Awake()
    {
        cameraFade = Game.Instance.CameraManager.CameraFade;
        cameraManager = Game.Instance.CameraManager;
    }

    void Start()
    {
        cameraFade.FadeIn(startingFadeInColor);

        // A duration of 0 or less turns off the automatic advance to the next scene.
        if (sceneDuration > 0f)
        {
            StartNextSceneTimeOut(sceneDuration);
        }
    }
    void OnLevelWasLoaded()
    {
        cameraFade.FadeIn(startingFadeInColor);
    }

    public void StartFirstScene(float delay = 2f)
    {
        // A missing firstScene only logs an error; no load starts.
        if (firstScene != null)
        {
            StartCoroutine(StartSceneTimeOutCoroutine(delay, firstScene.SceneName));
        }
        else
        {
            Debug.LogError("Cannot start first scene. Reference to scene is missing.");
        }
    }

    public void StartSceneTimeOut(string scene, float delay)
    {
        StartCoroutine(StartSceneTimeOutCoroutine(delay, scene));
    }

    public void StartNextSceneWithoutFading()
    {
        SceneManager.LoadScene(GetNextLevelIndex());
    }

    public void StartNextSceneTimeOut(float delay)
    {
        StartCoroutine(StartSceneTimeOutCoroutine(delay));
    }

    public void PreloadNextScene()
    {
        asyncSceneLoading = LoadNextScene();
        isNextScenePreloaded = true;
    }

    /// <summary>
    /// A null scene means the next build index. If a load already exists, it is activated only when
    /// it came from PreloadNextScene and has not been handed on yet; otherwise the call does
    /// nothing.
    /// </summary>
    IEnumerator StartSceneTimeOutCoroutine(float delay, string scene = null)
    {
        if (asyncSceneLoading != null)
        {
            if (isNextScenePreloaded)
            {
                isNextScenePreloaded = false;
                StartCoroutine(ActivateSceneWhenIsLoaded(asyncSceneLoading, delay));
            }
            yield break;
        }

        if (scene != null)
        {
            asyncSceneLoading = LoadScene(scene);
        }
        else
        {
            asyncSceneLoading = LoadNextScene();
        }

        // The reticle animation plays only for loads started here, not for preloaded ones.
        MyReticle reticle = cameraManager.ActiveMainCamera.GetComponent<MyReticle>();
        if (reticle)
        {
            reticle.StartLoadingAnimation();
        }
       
        StartCoroutine(ActivateSceneWhenIsLoaded(asyncSceneLoading, delay));
    }


    IEnumerator ActivateSceneWhenIsLoaded(AsyncOperation asyncSceneLoading, float delay = 0)
    {
        Debug.Log("--- StartSceneTimeOut called  delay: " + delay);

        yield return new WaitForSeconds(delay);
        while (!asyncSceneLoading.isDone)
        {
            yield return new WaitForSeconds(0.1f); //Need to slow down load process. It causes drop of fps when it takes new lighting settings. 


            // With activation disallowed, progress stops at 0.9, so this is the point where the
            // fade-out starts. After the fade's duration, activation is allowed, and isDone then
            // ends the loop.
            if (asyncSceneLoading.progress >= 0.9f)
            {
                cameraFade.FadeOut(endingFadeOutColor);

                yield return new WaitForSeconds(cameraFade.Duration);

                asyncSceneLoading.allowSceneActivation = true; // Makes a new scene visible
            }
        }

        SceneManager.SetActiveScene(SceneManager.GetSceneAt(GetNextLevelIndex()));
    }

    AsyncOperation LoadNextScene()
    {
        AsyncOperation asyncSceneLoading = SceneManager.LoadSceneAsync(GetNextLevelIndex());
        asyncSceneLoading.allowSceneActivation = false; // prevents from scene activation at the end of the loading process. 
        return asyncSceneLoading;
    }

    AsyncOperation LoadScene(string scene)
    {
        AsyncOperation asyncSceneLoading = SceneManager.LoadSceneAsync(scene);
        // Holds activation back the same way as LoadNextScene, for a scene given by name.
        asyncSceneLoading.allowSceneActivation = false;

        return asyncSceneLoading;
    }

    int GetNextLevelIndex()
    {
        int numberOfScenesInBuildSettings = SceneManager.sceneCountInBuildSettings;
        int nextLevelIndex = SceneManager.GetActiveScene().buildIndex + 1;

        // Wraps to 0 after the last scene: with 5 scenes in build settings, active index 4 gives
        // 0.
        nextLevelIndex = nextLevelIndex >= numberOfScenesInBuildSettings ? 0 : nextLevelIndex;

        return nextLevelIndex;
    }
}
