// A small working replacement for the iTween tweening library, written from its one caller:
// Hash, ScaleTo (scale over time with easeInOutSine, then the oncomplete message) and Stop.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInOutSine }

	private Vector3 from, to;
	private float duration, elapsed;
	private string onComplete;
	private GameObject onCompleteTarget;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	/// <summary>Scales the target's localScale to "scale" over "time" seconds of game time.</summary>
	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.localScale;
		tween.to = (Vector3)args["scale"];
		tween.duration = Convert.ToSingle(args["time"]);
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
	}

	public static void Stop(GameObject target) {
		target.GetComponentsInChildren<iTween>(true).Where(t => t.gameObject == target).ToList().ForEach(DestroyImmediate);
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Math.Min(1f, elapsed / duration) : 1f;
		transform.localScale = Vector3.Lerp(from, to, (1f - (float)Math.Cos(Math.PI * t)) / 2f);
		if (t >= 1f) {
			DestroyImmediate(this);
			if (onComplete != null) {
				onCompleteTarget.SendMessage(onComplete);
			}
		}
	}
}
