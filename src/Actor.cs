using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character on stage. Its poses are shown on its UI image and its voice plays on its audio source.
/// </summary>
public class Actor : MonoBehaviour {

	[SerializeField]
	private string actorName;

	[SerializeField]
	private Color color = Color.white;

	[SerializeField]
	private bool isOurCharacter;

	public string Name {
		get {
			return actorName;
		}
	}

	public Color Color {
		get {
			return color;
		}
	}

	public bool IsOurCharacter {
		get {
			return isOurCharacter;
		}
	}

	public void Mute() {
		AudioSource audioSource = GetComponent<AudioSource>();
		if (audioSource != null) {
			audioSource.Stop();
		}
	}

	public void ChangeVariation(Sprite pose) {
		GetComponent<Image>().sprite = pose;
	}
}
