using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tells the branches when the gaze pointer enters and leaves this actor.
/// </summary>
public class MyReticleActor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public delegate void ActorAction(Actor actor);
	public static event ActorAction OnOver;
	public static event ActorAction OnOut;

	public void OnPointerEnter(PointerEventData eventData) {
		if (OnOver != null) {
			OnOver(GetComponent<Actor>());
		}
	}

	public void OnPointerExit(PointerEventData eventData) {
		if (OnOut != null) {
			OnOut(GetComponent<Actor>());
		}
	}
}
