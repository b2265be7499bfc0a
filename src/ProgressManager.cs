/*
 * Saves and restores story progress: the current scene, each branch's page, the attribute
 * dictionary and a timestamp. Progress is written with BinaryFormatter to files under the
 * persistent data path, as one autosave plus numbered slots. Loading stores the progress in a
 * static field and starts the scene load. The ProgressManager in the newly loaded scene applies it
 * in Start, restoring attributes and resuming branches, then clears it. Without pending progress,
 * Start runs the starting branches instead, and reaching an ending scene deletes the autosave.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

[System.Serializable]
public class BranchProgress {
	public string branchName;
	public int pageIndex;
}

public class ProgressManager : MonoBehaviour {

	[SerializeField]
	private SceneField[] sceneCheckpoints;

	[SerializeField]
	private SceneField[] endingScenes;

	[SerializeField]
	private SceneField menuScene;

	private BranchManager branchManager;

	private SceneLoader sceneLoader;

	private AtributeManager atributeManager;

	/// <summary>
	/// This is static, so the last checkpoint scene reached survives scene loads.
	/// </summary>
	private static string lastSceneCheckpoint = string.Empty;

	/// <summary>
	/// A static hand-off between scenes: the Load methods set it before the scene change, and the
	/// next scene's Start consumes it.
	/// </summary>
	private static GameProgress gameProgressToLoad;

	private readonly string saveFilename = "savedGame";

	private readonly string autosaveSuffix = "_autosave";

	private readonly string saveExtension = ".gd";

	/// <summary>
	/// The slots are numbered 0 to 2. GetSavedGameProgresses and ExistsAnySavedGame scan exactly
	/// this range, and neither looks at the autosave.
	/// </summary>
	private readonly int slotsCount = 3;

	public GameProgress CurrentGameProgress {
		get {
			return GetGameProgress();
		}
	}

	public bool HasAutosave {
		get {
			return File.Exists(GetSaveFilename(autosaveSuffix));
		}
	}

	public bool HasSavedGames {
		get {
			return ExistsAnySavedGame();
		}
	}

	private void Awake() {
		branchManager = Game.Instance.BranchManager;
		sceneLoader = Game.Instance.SceneLoader;
		atributeManager = Game.Instance.AtributeManager;
	}

	private void Start() {
		if (gameProgressToLoad != null) {
			InitLoadedGameProgress();
		}
		else {
			if (branchManager != null) branchManager.RunStartingBranches();
		}

		foreach (SceneField endingScene in endingScenes) {
			if (endingScene.SceneName == sceneLoader.CurrentSceneName) {
				ClearAutoSave();
			}
		}

		UpdateLastSceneCheckpoint();
	}

	private void UpdateLastSceneCheckpoint() {
		foreach (SceneField sceneCheckpoint in sceneCheckpoints) {
			if (sceneCheckpoint.SceneName == sceneLoader.CurrentSceneName) {
				lastSceneCheckpoint = sceneCheckpoint.SceneName;
				break;
			}
		}
	}

	private void InitLoadedGameProgress() {
		// When the loaded scene is a different one, nothing is applied, the pending progress stays
		// set and no starting branches run here.
		if(gameProgressToLoad.sceneName != sceneLoader.CurrentSceneName) {
			return;
		}

		DebugExtension.LogAttributes(atributeManager.Atributes);
		atributeManager.Atributes = gameProgressToLoad.atributes;
		DebugExtension.LogGameProgress(gameProgressToLoad);

		// A save with no branch progress starts the scene fresh. Otherwise each saved branch
		// resumes at its page, and any name not found in this scene is logged and skipped.
		if (gameProgressToLoad.branchProgresses.Length == 0) {
			branchManager.RunStartingBranches();
		}
		else {
			foreach (var branchProgress in gameProgressToLoad.branchProgresses) {
				Branch branch = branchManager.FindBranchByName(branchProgress.branchName);

				if (branch != null) {
					branch.Run(branchProgress.pageIndex);
					Debug.Log("Branch <color=blue>" + branchProgress.branchName + "</color> at page <color=blue>" +
						branchProgress.pageIndex + "</color> loaded.");
				}
				else {
					Debug.LogError("Branch " + branchProgress.branchName + " not found in this scene.");
				}
			}
		}
		gameProgressToLoad = null;
	}

	public void AutoSave() {
		GameProgress gameProgress = GetGameProgress();
		string filename = GetSaveFilename(autosaveSuffix);
		SaveGameProgress(filename, gameProgress);
	}

	private void ClearAutoSave() {
		DeleteSavedFile(GetSaveFilename(autosaveSuffix));
	}

	public void SaveToSlot(int savingSlotIndex, GameProgress gameProgress) {
		string filename = GetSaveFilename(savingSlotIndex);
		SaveGameProgress(filename, gameProgress);
	}

	private GameProgress GetGameProgress() {
		// The attributes are taken by reference from AtributeManager together with a fresh
		// timestamp, so the snapshot reflects the moment of the call.
		GameProgress gameProgress = new GameProgress {
			savingDateTime = System.DateTime.Now,
			userReadableSceneName = sceneLoader.CurrentUserReadableSceneName,
			sceneName = sceneLoader.CurrentSceneName,
			branchProgresses = branchManager.GetBranchProgresses(),
			atributes = atributeManager.Atributes,
		};
		return gameProgress;
	}

	private void SaveGameProgress(string filename, GameProgress gameProgress) {
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create replaces any existing save file with the same name.
		FileStream file = File.Create(filename);
		bf.Serialize(file, gameProgress);
		file.Close();
	}

	public void LoadAutoSavedProgress() {
		string filename = GetSaveFilename(autosaveSuffix);
		gameProgressToLoad = GetProgressFromSavedFile(filename);
		sceneLoader.StartSceneTimeOut(gameProgressToLoad.sceneName, 0);
	}

	public void LoadFromGameProgress(GameProgress gameProgress) {
		gameProgressToLoad = gameProgress;
		sceneLoader.StartSceneTimeOut(gameProgressToLoad.sceneName, 0);
	}

	public void LoadFromSlot(int savingSlotIndex) {
		string filename = GetSaveFilename(savingSlotIndex);
		gameProgressToLoad = GetProgressFromSavedFile(filename);
		sceneLoader.StartSceneTimeOut(gameProgressToLoad.sceneName, 0);
	}

	private GameProgress GetProgressFromSavedFile(string filename) {
		GameProgress gameProgress = new GameProgress();
		// Returns null when the file does not exist; the initial instance is always replaced.
		if (File.Exists(filename)) {
			BinaryFormatter bf = new BinaryFormatter();
			using (FileStream file = File.Open(filename, FileMode.Open)) {
				gameProgress = (GameProgress)bf.Deserialize(file);
			}
		}
		else {
			gameProgress = null;
		}
		return gameProgress;
	}

	private string GetSaveFilename(int savingSlot) {
		return GetSaveFilename(savingSlot.ToString());
	}

	/// <summary>
	/// Example: slot 1 gives persistentDataPath + "/savedGame1.gd", and the autosave gives
	/// persistentDataPath + "/savedGame_autosave.gd".
	/// </summary>
	private string GetSaveFilename(string filenameSuffix) {
		return Application.persistentDataPath + "/" 
			+ saveFilename + filenameSuffix + saveExtension;
	}

	private void DeleteSavedFile(string filename) {
		if (File.Exists(filename)) {
			File.Delete(filename);
		}
	}

	public GameProgress[] GetSavedGameProgresses() {
		// Empty slots stay null, so callers always get one element per slot.
		GameProgress[] gameProgreses = new GameProgress[slotsCount];

		for (int i = 0; i < slotsCount; i++) {
			string filename = GetSaveFilename(i);
			gameProgreses[i] = GetProgressFromSavedFile(filename);
		}
		return gameProgreses;
	}

	/// <summary>
	/// The game scene's menu button: the menu opens on the pause panel holding this game.
	/// </summary>
	public void OpenMenu() {
		MenuManager.SetCurrentGameProgress(CurrentGameProgress);
		sceneLoader.StartSceneTimeOut(menuScene.SceneName, 0);
	}

	public void RestartScene()
	{
		// Restarts the whole game from its first scene rather than reloading the current one.
		RestartGame();
	}

	public void RestartGame()
	{
		// The attributes are reset to an empty dictionary before the first scene loads.
		atributeManager.Atributes = new System.Collections.Generic.Dictionary<string, int>();
		sceneLoader.StartFirstScene(0f);
	}

	private bool ExistsAnySavedGame() {
		for (int i = 0; i < slotsCount; i++) {
			if (File.Exists(GetSaveFilename(i))) {
				return true;
			}
		}
		return false;
	}
}
