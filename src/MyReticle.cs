using UnityEngine;

/// <summary>
/// The reticle on the active camera; shows its loading animation while a scene loads.
/// </summary>
public class MyReticle : MonoBehaviour {

	[SerializeField]
	private GameObject loadingAnimation;

	public void StartLoadingAnimation() {
		loadingAnimation.SetActive(true);
	}
}
