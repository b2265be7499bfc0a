/*
 * A gaze reticle that also tints the UI Image it is looking at. Gaze start sets the target's Image
 * to dark grey and gaze exit resets it to white, then each event is forwarded to the GvrReticle
 * handler of the same name. While enabled it registers itself as the gaze input module's pointer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highlighter : GvrReticle, IGvrGazePointer{
	[SerializeField]
	private GvrReticle reticle;

	void IGvrGazePointer.OnGazeStart (Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive) {
		ChangeColor(targetObject, new Color(0.3f,0.3f,0.3f));
		// Inside an explicit interface implementation, the unqualified call binds to the class's
		// public OnGazeStart, not back to this method, so there is no recursion.
		OnGazeStart (camera, targetObject, intersectionPosition, isInteractive);


	}
	void IGvrGazePointer.OnGazeStay (Camera camera, GameObject targetObject, Vector3 intersectionPosition, bool isInteractive) {
		OnGazeStay (camera, targetObject, intersectionPosition, isInteractive);
	}
	void IGvrGazePointer.OnGazeExit (Camera camera, GameObject targetObject) {
		ChangeColor(targetObject, Color.white);
		OnGazeExit (camera, targetObject);
	}
		
	void OnEnable () {
		// A static slot, so at any moment only one pointer gets the gaze callbacks.
		GazeInputModule.gazePointer = this;
	}

	void OnDisable () {
		GazeInputModule.gazePointer = null;
	}

	private void ChangeAlpha(GameObject target, float alpha){
		Image m_image = target.GetComponent<Image> ();
		if (m_image != null) {
			Color c = m_image.color;
			c.a = alpha;
			m_image.color = c;
		}
	}

	/// <summary>
	/// Replaces the whole color, so an image's original tint and alpha are lost; gaze exit always
	/// restores plain white.
	/// </summary>
	private void ChangeColor(GameObject target, Color color){
		Image m_image = target.GetComponent<Image> ();
		if (m_image != null){
			m_image.color = color;
		}
	}
}
