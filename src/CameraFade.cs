/*
 * Fades the view by tinting a sphere around the camera. Awake reverses the sphere's triangle order
 * so its inside faces render. FadeOut blends from a transparent version of the color to the opaque
 * color, and FadeIn does the reverse. A fade requested while another is running is ignored.
 * OnNextFadeComplete fires after a fade ends and is then cleared, so each listener gets only one
 * call.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour {
	[SerializeField]
	private GameObject fadingSphere;

	[SerializeField]
	private float duration = 0.75f;

	[SerializeField]
	private bool fadeInOnSceneLoad;

	[SerializeField]
	private bool fadeInOnStart;

	[SerializeField]
	private Color fadeOutColor = Color.black;

	private Material sphereMaterial;

	public event Action OnNextFadeComplete;

	private bool isFading;

	public float Duration {
		get { 
			return duration;
		}
	}

	void Awake() {
		this.sphereMaterial = fadingSphere.GetComponent<MeshRenderer>().material;
		this.InvertSphereNormals();
	}

	void InvertSphereNormals() {
		Mesh mesh = fadingSphere.GetComponent<MeshFilter>().mesh;
		// Reversing the index list flips the winding of every triangle, which turns the faces
		// inward.
		mesh.triangles = mesh.triangles.Reverse().ToArray();
	}

	void Start() {
		if (fadeInOnStart) {
			sphereMaterial.color = fadeOutColor;
			this.FadeIn();
		}
	}

	void OnLevelWasLoaded() {
		if (fadeInOnSceneLoad) {
			sphereMaterial.color = fadeOutColor;
			this.FadeIn();
		}
	}

	public void FadeOut() {
		FadeOut(fadeOutColor, duration);
	}

	public void FadeOut(Color fadeOutColor) {
		FadeOut(fadeOutColor, duration);
	}

	public void FadeOut(float duration) {
		FadeOut(fadeOutColor, duration);
	}

	public void FadeOut(Color fadeOutColor, float duration) {
		if (!isFading) {
			Color fadeInColor = GetFadeInColor(fadeOutColor);
			StartCoroutine(BeginFade(fadeInColor, fadeOutColor, duration));
		}
	}

	public void FadeIn() {
		FadeIn(fadeOutColor, duration);
	}

	public void FadeIn(Color fadeOutColor) {
		FadeIn(fadeOutColor, duration);
	}

	public void FadeIn(float duration) {
		FadeIn(fadeOutColor, duration);
	}

	public void FadeIn(Color fadeOutColor, float duration) {
		if (!isFading) {
			Color fadeInColor = GetFadeInColor(fadeOutColor);
			StartCoroutine(BeginFade(fadeOutColor, fadeInColor, duration));
		}
	}

	private Color GetFadeInColor(Color fadeOutColor) {
		// Same color with zero alpha, so the sphere is fully see-through at that end of the fade.
		return new Color (fadeOutColor.r, fadeOutColor.g, fadeOutColor.b, 0.0f);
	}

	private IEnumerator BeginFade(Color startColor, Color endColor, float duration) {
		isFading = true;

		float timer = 0.0f;
		// timer / duration goes from 0 toward 1; with a duration of 0.75 and 0.25 elapsed, the
		// blend is a third of the way.
		while (timer <= duration){
			sphereMaterial.color = Color.Lerp(startColor, endColor, timer / duration);
			timer += Time.deltaTime;
			yield return null;
		}

		// The loop can stop just short of 1, so the end color is set exactly.
		sphereMaterial.color = endColor;

		isFading = false;

		// The event is cleared after it fires, so a handler added during a fade runs once, when
		// that fade ends.
		if (OnNextFadeComplete != null) {
			OnNextFadeComplete();
			OnNextFadeComplete = null;
		}
	}

}
