/*
 * Gives scene events three entry points: fading the angels holder in or out through its Fading
 * component, and asking the shared scene loader to preload the next scene.
 */
using UnityEngine;

public class Flying_SpecialEvents : MonoBehaviour {

    [SerializeField] private GameObject angelsHolder;
    private SceneLoader sceneLoader;
    
    private void Awake() {
        sceneLoader = Game.Instance.SceneLoader;
    }

    public void ShowAngels() {
        angelsHolder.GetComponent<Fading>().FadeIn();
    }

    public void HideAngels() {
        angelsHolder.GetComponent<Fading>().FadeOut();
    }

    public void StartNextSceneAsyncLoading() {      
        sceneLoader.PreloadNextScene();
    }
}
