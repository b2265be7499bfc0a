/*
 * A save/load menu slot that holds its index and type and shows labels set by callers. The nested
 * Type enum hides System.Type inside this class.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class SavingSlot : MonoBehaviour {

	[SerializeField]
	private Type type;

	[SerializeField]
	private int slotIndex;

	[SerializeField]
	private Text sceneNameLabel;

	[SerializeField]
	private Text dateTimeLabel;

	public int Index {
		get {
			return slotIndex;
		}
	}

	public bool IsLoadingSlot {
		get {
			return type == Type.Load;
		}
	}

	public bool IsSavingSlot {
		get {
			return type == Type.Save;
		}
	}

	public void UpdateSceneName(string label) {
		sceneNameLabel.text = label;
	}

	public void UpdateDateTime(string label) {
		dateTimeLabel.text = label;
	}

	public enum Type {
		Save, Load,
	}
}
