/*
 * Fades the AudioSource on this object in and out. Play restarts it at zero volume and raises the
 * volume each frame; Pause waits three seconds, lowers it to zero and then pauses it. Each call
 * first stops any running fade, so the latest call wins.
 */
using UnityEngine;
using System.Collections;

public class AudioPlayer : MonoBehaviour {

	#region Serializations

	[SerializeField]
	private float audioFadeDuration = 0.5f;

	#endregion

	/// <summary>
	/// This is looked up on every access, so an AudioSource added later is found; if there is none,
	/// Play and Pause do nothing.
	/// </summary>
	private AudioSource audio {
		get {
			return GetComponent<AudioSource>();
		}
	}

	public void Play() {
		if (audio != null) {
			audio.volume = 0;
			StopAllCoroutines();
			StartCoroutine(FadeInSound(audio));
		}
	}

	public void Pause() {
		if (audio != null) {
			StopAllCoroutines();
			StartCoroutine(FadeOutSound(audio));
		}
	}

	private IEnumerator FadeInSound(AudioSource audio) {

		audio.Play ();

		while (audio.volume < 1) {
			audio.volume += Time.deltaTime / audioFadeDuration;
			yield return new WaitForEndOfFrame();
		}

	}

	private IEnumerator FadeOutSound(AudioSource audio) {

		yield return new WaitForSeconds(3.0f);

		while (audio.volume > 0) {
			audio.volume -= Time.deltaTime / audioFadeDuration;
			yield return new WaitForEndOfFrame();
		}
		audio.Pause ();
	}
}
