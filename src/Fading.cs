/*
 * Fades every UI Graphic under this object in or out over fadeDuration, optionally after a delay.
 * Fade-ins stop this component's coroutines and snap all graphics to transparent first. Fade-outs
 * leave running coroutines alone and deactivate the object once the fade has had time to finish.
 * Every entry point activates the object first, since a coroutine cannot be started on an inactive
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Fading : MonoBehaviour {

	public float fadeDuration = .25f;

	public void FadeIn(){
		this.gameObject.SetActive (true);
		// Ends a fade-out still pending, so its delayed disable cannot hide the faded-in object.
		StopAllCoroutines ();
		FadeAllGraphicTo (0f, 0f);
		StartCoroutine(FadeInCoroutine (0f));
	}

	public void FadeOut(){
		this.gameObject.SetActive (true);
		StartCoroutine (FadeOutCoroutine (0f));
	}

	public void DelayedFadeIn(float delay){
		this.gameObject.SetActive (true);
		StopAllCoroutines ();
		// Snapping to zero with no duration makes the fade always start from transparent, whatever
		// alpha was left from before.
		FadeAllGraphicTo (0f, 0f);
		StartCoroutine(FadeInCoroutine(delay));
	}

	public void DelayedFadeOut(float delay){
		this.gameObject.SetActive (true);
		StartCoroutine(FadeOutCoroutine(delay));
	}

	IEnumerator FadeInCoroutine(float delay){
		yield return new WaitForSeconds(delay);
		FadeAllGraphicTo (1f, fadeDuration);
	}

	IEnumerator FadeOutCoroutine(float delay){
		yield return new WaitForSeconds(delay);
		FadeAllGraphicTo (0f, fadeDuration);
		// The disable is timed to the fade, so with the default 0.25 the object turns off 0.25 s
		// after the fade-out starts.
		StartCoroutine (DisableDelayed(fadeDuration));

	}

	private void FadeAllGraphicTo(float alpha, float duration){
		Graphic[] graphics = this.gameObject.GetComponentsInChildren<Graphic> ();
		foreach (Graphic g in graphics) {
			// CrossFadeAlpha changes the rendered alpha, not Graphic.color, so each graphic's own
			// color alpha is kept; passing false makes the fade follow Time.timeScale.
			g.CrossFadeAlpha (alpha, duration, false);
		}
	}

	IEnumerator DisableDelayed(float delay){
		yield return new WaitForSeconds(delay);
		this.gameObject.SetActive (false);
	}
}
