using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the story's attributes. The dictionary is static, so later scenes read what earlier ones
/// set.
/// </summary>
public class AtributeManager : MonoBehaviour {

	private static Dictionary<string, int> atributes = new Dictionary<string, int>();

	public Dictionary<string, int> Atributes {
		get {
			return atributes;
		}
		set {
			atributes = value;
		}
	}

	public void Insert(string name, int value) {
		atributes[name] = value;
	}

	public bool HasAtributeValue(string name, int value) {
		int storedValue;
		return atributes.TryGetValue(name, out storedValue) && storedValue == value;
	}
}
