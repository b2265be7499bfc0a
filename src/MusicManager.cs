using UnityEngine;

/// <summary>
/// Plays the scene's music; a new clip replaces the one playing.
/// </summary>
public class MusicManager : MonoBehaviour {

	public void PlayAudioClip(AudioClip clip) {
		AudioSource audioSource = GetComponent<AudioSource>();
		audioSource.Stop();
		audioSource.clip = clip;
		audioSource.Play();
	}
}
