/*
 * Restarts from the serialized checkpoint scene: the scene loader is told to switch scenes after
 * one second, and a coroutine shows a loading toast once that same second has passed.
 */
using System.Collections;
using UnityEngine;

public class BadEnding_SpecialEvents : MonoBehaviour {

    [SerializeField] private SceneField checkpointScene;
    private SceneLoader sceneLoader;

	private void Awake () {
	    sceneLoader = Game.Instance.SceneLoader;
	}

    public void RestartFromCheckpoint() {
        StartCoroutine(ShowLoadingToaster(1f));
        sceneLoader.StartSceneTimeOut(checkpointScene.SceneName, 1f);
    }

    private IEnumerator ShowLoadingToaster(float delay) {
        yield return new WaitForSeconds(delay);
        Game.Instance.Toaster.Show("Loading...");
    }
}
