/*
 * Plays the menu scenes through the Play harness, pressing buttons by label and running game time
 * with Host.Run: pausing, saving to a slot, resuming, loading and restarting; which buttons and
 * slots appear once saves exist; panels and Escape; the Gear menu; and the scene loader's fades.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play {

	const string PageTwo = "<color=#FF9933>Keeper: </color> The lamp went dark. Will you stay?";

	[Fact]
	public void MenuPausesSavesToASlotResumesLoadsAndRestarts() {
		Host.LoadScene("Story");
		// The story runs just over four seconds before the pause; PageTwo is what shows after
		// resuming and again after loading the save.
		Host.Run(4.1f);
		Click("Menu");
		Host.Run(1.5f);
		Assert.True(Host.Find("Paused").activeSelf);
		Click("Save");
		Get<Button>("Save slot 1").onClick.Invoke();
		Assert.True(File.Exists(Path.Combine(folder, "savedGame1.gd")));
		Assert.Equal("The lighthouse", Lines("Save slot 1")[0]);
		Assert.NotEmpty(Lines("Save slot 1")[1]);
		Click("Back");
		Click("Back to the game");
		Host.Run(1.5f);
		Assert.Equal(new[] { PageTwo }, Lines("Messages"));
		Host.LoadScene("Menu");
		Host.Frame();
		Click("Load");
		Get<Button>("Load slot 1").onClick.Invoke();
		Host.Run(1.5f);
		Assert.Equal(new[] { PageTwo }, Lines("Messages"));
		// Set after loading, so the check after Restart shows that restarting clears attributes.
		Game.Instance.AtributeManager.Insert("sawShore", 1);
		Click("Menu");
		Host.Run(1.5f);
		Click("Restart");
		Host.Run(1.5f);
		Assert.EndsWith("Welcome to the old lighthouse.", Lines("Messages")[0]);
		Assert.False(Game.Instance.AtributeManager.HasAtributeValue("sawShore", 1));
	}

	[Fact]
	public void SavesShowContinueAndLoadAndOnlyFilledLoadSlotsCanBeClicked() {
		Host.LoadScene("Menu");
		Game.Instance.ProgressManager.SaveToSlot(1, new GameProgress {
			userReadableSceneName = "Cliff", savingDateTime = new DateTime(2026, 1, 2, 3, 4, 0), sceneName = "Story",
			branchProgresses = new BranchProgress[0], atributes = new Dictionary<string, int>() });
		// An empty autosave file is enough for the main menu to list Continue.
		File.WriteAllText(Path.Combine(folder, "savedGame_autosave.gd"), string.Empty);
		Host.LoadScene("Menu");
		Host.Frame();
		Assert.Equal(new[] { "New game", "Continue", "Load", "Credits", "Exit" }, Labels());
		Click("Load");
		// Slot 0 has no save: it reads Empty slot over an empty line and cannot be loaded, though
		// saving into it stays allowed.
		Assert.Equal(new[] { "Empty slot", "" }, Lines("Load slot 0"));
		Assert.False(Get<Button>("Load slot 0").interactable);
		// The save time shows in the current culture's general short date and time format.
		Assert.Equal(new[] { "Cliff", new DateTime(2026, 1, 2, 3, 4, 0).ToString("g") }, Lines("Load slot 1"));
		Assert.True(Get<Button>("Load slot 1").interactable);
		Assert.True(Get<Button>("Save slot 0").interactable);
	}

	[Fact]
	public void MenuPanelsSwitchAndEscapeQuits() {
		Host.LoadScene("Menu");
		Host.Frame();
		Assert.Equal(new[] { "New game", "Credits", "Exit" }, Labels());
		Assert.Equal(new[] { "Move the mouse to look around." }, Lines("HelpInfo"));
		Click("Credits");
		Assert.True(Field<GameObject>(Get<MenuManager>("Menu"), "creditsPanel").activeSelf);
		Assert.False(Host.Find("Main menu").activeSelf);
		Click("Back");
		Assert.True(Host.Find("Main menu").activeSelf);
		Assert.False(Host.QuitRequested);
		// Quitting is only recorded by Host, and Escape is acted on at the next frame.
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void OnGearTheMenuHidesExitShowsVrHelpAndIgnoresEscape() {
		Custom(() => {
			Scenes.Menu();
			Host.Set(Get<PlatformSwitcher>("PlatformSwitcher"), "initPlatform", PlatformSwitcher.Platform.Gear);
		});
		Host.Frame();
		Host.PressKey(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(new[] { "New game", "Credits" }, Labels());
		Assert.Equal(new[] { "Look at an answer to choose it." }, Lines("HelpInfo"));
		Assert.False(Host.QuitRequested);
	}

	[Fact]
	public void SceneLoaderFadesInLoadsInTheBackgroundFadesOutAndWrapsToTheFirstScene() {
		Custom(() => {
			Scenes.Ending();
			// With one second per scene: the fade is about half in at 0.4 s, clear by 1.1 s with
			// the next scene held at 0.9 progress, fading out at 1.6 s while still in Test, and
			// Menu is active by 2.1 s.
			Host.Set(Game.Instance.SceneLoader, "sceneDuration", 1f);
		});
		Material sphere = Get<MeshRenderer>("FadeSphere").material;
		Host.Run(0.4f);
		Assert.InRange(sphere.color.a, 0.4f, 0.6f);
		Host.Run(0.7f);
		Assert.True(Host.Find("StandardCamera").transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal(0.9f, Game.Instance.SceneLoader.LoadingProgress);
		Assert.Equal(0f, sphere.color.a);
		Host.Run(0.5f);
		Assert.InRange(sphere.color.a, 0.3f, 0.9f);
		Assert.Equal("Test", SceneManager.GetActiveScene().name);
		Host.Run(0.5f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}
}
