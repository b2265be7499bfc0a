/*
 * A serialized scene reference that converts implicitly to its stored scene name wherever a string
 * is expected.
 */
using UnityEngine;

[System.Serializable]
public class SceneField {

	[SerializeField]
	private Object m_SceneAsset;

	[SerializeField]
	private string m_SceneName = string.Empty;

	public string SceneName {
		get {
			return m_SceneName;
		}
	}

	public static implicit operator string(SceneField sceneField) {
		return sceneField.SceneName;
	}
}
