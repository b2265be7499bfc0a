/*
 * Formats either the attribute table or saved game progress as a single multi-line log entry with
 * a colored header. A null argument logs an error and writes nothing else.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DebugExtension {
	public static void LogAttributes(Dictionary<string, int> attributes) {
		if (attributes == null) {
			Debug.LogError("Attributes cannot be logged. Attributes object is missing.");
			return;
		}
		string log = "<color=orange>Attributes (" + attributes.Count + "):</color>";
		// Each pair adds one "name = value" line in the dictionary's enumeration order.
		foreach (KeyValuePair<string, int> pair in attributes) {
			log += "\n" + pair.Key + " = " + pair.Value;
		}
		Debug.Log(log);
	}

	public static void LogGameProgress(GameProgress gameProgress) {
		if (gameProgress == null) {
			Debug.LogError("Game progress cannot be logged. GameProgress object is missing.");
			return;
		}
		string log = "<color=orange>Game progress log</color>";
		log += "\n" + " scene: " + gameProgress.userReadableSceneName + " (" + gameProgress.sceneName + ")";
		// "g" is the general short date and time pattern of the current culture.
		log += "\n" + " dateTime: " + gameProgress.savingDateTime.ToString("g");
		foreach (BranchProgress progress in gameProgress.branchProgresses) {
			log += "\n" + " branch (page index): " + progress.branchName + " (" + progress.pageIndex + ")";
		}
		Debug.Log(log);
	}
}
