/*
 * Event hooks that swap between two arm objects and play either of two clips through the
 * serialized music manager.
 */
using UnityEngine;

public class I2_SpecialEvents : MonoBehaviour {

    [SerializeField] private AudioClip primaryAudioClip;
    [SerializeField] private AudioClip secondaryAudioClip;
    [SerializeField] private MusicManager musicManager;
    [SerializeField] private GameObject normalArms;
    [SerializeField] private GameObject attackingArms;

    private void Awake() {
        // Both arm objects start hidden, so arms appear only once ShowNormalArms or
        // ShowAttackingArms is called.
        HideArms();
    }

    public void ShowNormalArms() {
        // Each show method activates one arm object and deactivates the other, so these methods
        // never leave both visible.
        normalArms.SetActive(true);
        attackingArms.SetActive(false);
    }

    public void ShowAttackingArms() {
        normalArms.SetActive(false);
        attackingArms.SetActive(true);
    }

    public void HideArms() {
        normalArms.SetActive(false);
        attackingArms.SetActive(false);
    }

    public void PlayPrimaryAudio() {       
        musicManager.PlayAudioClip(primaryAudioClip);
    }

    public void PlaySecondaryAudio() {
        musicManager.PlayAudioClip(secondaryAudioClip);
    }
}
