/*
 * Shows the hologram object and runs its Branch from index 0, or hides the object again without
 * touching the branch.
 */
using UnityEngine;

public class I1Wback_SpecialEvents : MonoBehaviour {

    [SerializeField] private GameObject hologram;
    [SerializeField] private Branch hologramBranch;

    public void ShowHologram() {
        hologram.SetActive(true);
        hologramBranch.Run(0);
    }

    public void HideHologram() {
        hologram.SetActive(false);
    }
}
