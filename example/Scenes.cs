// The example's scenes, built in code as the scene files would hold them: only the objects and
// fields that the scripts use. Art is left blank. The tests build their scenes with these too.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// When these builders run inside a scene load started by Host, nothing made here gets Awake or
/// OnEnable yet; Host fills empty serialized fields and sends those messages after the whole build
/// returns, so every field set here is in place first.
/// </summary>
public static class Scenes {

	/// <summary>Menu, Story and Ending, in build order.</summary>
	public static void Register() {
		// The order fixes the build indices: Menu 0, Story 1, Ending 2. Host.Reset empties the
		// list, so call this after Reset and before Host.LoadScene.
		Host.AddScene("Menu", Menu);
		Host.AddScene("Story", Story);
		Host.AddScene("Ending", Ending);
	}

	public static SceneField SceneField(string name) {
		// Host.Set writes the private m_SceneName by reflection, searching base types too, and
		// throws MissingFieldException if no type declares it.
		return Host.Set(new SceneField(), "m_SceneName", name);
	}

	public static GameObject Make(string name, Transform parent, params Type[] components) {
		GameObject go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		return go;
	}

	public static Text Label(Transform parent, string text) {
		// Labels sit on a child object, so Program's PrintNewTexts, which skips texts whose parent
		// has a Button, leaves button captions out of the story, and Plain lists them with their
		// button instead.
		Text label = Make("Label", parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		label.text = text;
		return label;
	}

	public static Button MakeButton(Transform parent, string label, UnityAction onClick, params Type[] components) {
		GameObject go = Make(label, parent, new[] { typeof(RectTransform), typeof(Image), typeof(Button) }.Concat(components).ToArray());
		Label(go.transform, label);
		Button button = go.GetComponent<Button>();
		if (onClick != null) {
			button.onClick.AddListener(onClick);
		}
		return button;
	}

	static object Nested(Type owner, string name, params object[] fields) {
		// Only non-public nested types are searched, and true lets a non-public parameterless
		// constructor be used; fields come as name and value pairs, so HelpInfo's six arguments
		// set three fields.
		object value = Activator.CreateInstance(owner.GetNestedType(name, System.Reflection.BindingFlags.NonPublic), true);
		for (int i = 0; i < fields.Length; i += 2) {
			Host.Set(value, (string)fields[i], fields[i + 1]);
		}
		return value;
	}

	/// <summary>What every scene holds: the event system, Game with its managers (the scene's own
	/// ones first), the camera rig and the platform switcher on Standalone.</summary>
	public static Game Common(string readableName, params Type[] sceneManagers) {
		Make("EventSystem", null, typeof(EventSystem));
		Type[] managers = { typeof(Game), typeof(GridSystem), typeof(RoomTextureLoader), typeof(SceneLoader), typeof(AtributeManager), typeof(Toaster) };
		// Components on Game come in this order: Game, the five shared managers, the scene's own,
		// then ProgressManager. Host sends messages component by component in this order, so for
		// Story it is Game, GridSystem, RoomTextureLoader, SceneLoader, AtributeManager, Toaster,
		// DialogManager, ProgressManager.
		GameObject go = Make("Game", null, managers.Concat(sceneManagers).Concat(new[] { typeof(ProgressManager) }).ToArray());
		Game game = go.GetComponent<Game>();

		GameObject rig = Make("CameraRig", null, typeof(CameraManager), typeof(CameraFade));
		rig.transform.position = new Vector3(0f, 1.6f, 0f);
		Host.Set(rig.GetComponent<CameraFade>(), "fadingSphere", Make("FadeSphere", rig.transform, typeof(MeshFilter), typeof(MeshRenderer)));
		Host.Set(rig.GetComponent<CameraManager>(), "cameraFade", rig.GetComponent<CameraFade>());
		GameObject standard = MakeCamera("StandardCamera", rig, typeof(MouseLook), typeof(KeyboardLook), typeof(TouchLook));
		Host.Set(standard.GetComponent<TouchLook>(), "target", rig.transform);

		foreach (Type manager in managers.Skip(1).Concat(sceneManagers).Concat(new[] { typeof(ProgressManager) })) {
			// Game's field name is the type name with a lower-case first letter, so GridSystem
			// gives gridSystem and DialogManager gives dialogManager. Skip(1) leaves out Game
			// itself, and Host.Set throws MissingFieldException when Game lacks a matching field.
			Host.Set(game, char.ToLower(manager.Name[0]) + manager.Name.Substring(1), go.GetComponent(manager));
		}
		Host.Set(game, "cameraManager", rig.GetComponent<CameraManager>());
		Host.Set(go.GetComponent<SceneLoader>(), "userReadableSceneName", readableName);
		// Every scene, the menu included, names Story as the first scene, Ending as the only
		// ending scene and Menu as the menu scene.
		Host.Set(go.GetComponent<SceneLoader>(), "firstScene", SceneField("Story"));
		Host.Set(go.GetComponent<SceneLoader>(), "startingFadeInColor", Color.black);
		Host.Set(go.GetComponent<SceneLoader>(), "endingFadeOutColor", Color.black);
		Host.Set(go.GetComponent<ProgressManager>(), "endingScenes", new[] { SceneField("Ending") });
		Host.Set(go.GetComponent<ProgressManager>(), "menuScene", SceneField("Menu"));
		Host.Set(go.GetComponent<Toaster>(), "toastPrefab", Host.Prefab(() => {
			GameObject toast = new GameObject("Toast", typeof(RectTransform), typeof(Fading));
			Label(toast.transform, string.Empty);
			return toast;
		}));
		// Each lambda is called once per face, so the six faces get six separate materials and six
		// separate 1 by 1 textures, none shared.
		Func<Material> blank = () => new Material(Shader.Find("Standard"));
		Func<Texture> placeholder = () => new Texture2D(1, 1);
		Host.Set(go.GetComponent<RoomTextureLoader>(), "materials", new RoomTextureLoader.Materials {
			front = blank(), back = blank(), left = blank(), right = blank(), top = blank(), bottom = blank() });
		Host.Set(go.GetComponent<RoomTextureLoader>(), "textures", new RoomTextureLoader.Textures {
			front = placeholder(), back = placeholder(), left = placeholder(), right = placeholder(), top = placeholder(), bottom = placeholder() });

		PlatformSwitcher switcher = Make("PlatformSwitcher", null, typeof(PlatformSwitcher)).GetComponent<PlatformSwitcher>();
		Host.Set(switcher, "initPlatform", PlatformSwitcher.Platform.Standalone);
		Host.Set(switcher, "cameraStandard", standard);
		// All four cameras hang under the rig and carry the MainCamera tag, so Camera.main here
		// returns whichever of them comes first among the active, enabled ones.
		Host.Set(switcher, "cameraGear", MakeCamera("GearCamera", rig, typeof(OVRPlatformMenu)));
		Host.Set(switcher, "cameraCardboard", MakeCamera("CardboardCamera", rig, typeof(GvrViewer)));
		Host.Set(switcher, "cameraVive", MakeCamera("ViveCamera", rig));
		Host.Set(switcher, "help", Nested(typeof(PlatformSwitcher), "HelpInfo",
			"touchInfo", "Drag to look around.",
			"lookInfo", "Move the mouse to look around.",
			"vrInfo", "Look at an answer to choose it."));
		return game;
	}

	static GameObject MakeCamera(string name, GameObject rig, params Type[] components) {
		// Camera and MyReticle come first on each camera; the loading animation child starts
		// inactive and stays hidden until something activates it, as
		// MyReticle.StartLoadingAnimation does.
		GameObject camera = Make(name, rig.transform, new[] { typeof(Camera), typeof(MyReticle) }.Concat(components).ToArray());
		camera.tag = "MainCamera";
		GameObject loading = Make("LoadingAnimation", camera.transform);
		loading.SetActive(false);
		Host.Set(camera.GetComponent<MyReticle>(), "loadingAnimation", loading);
		return camera;
	}

	/// <summary>A game scene: Common with the dialogue UI and the branches' holder.</summary>
	public static BranchManager StoryCommon(string readableName) {
		Game game = Common(readableName, typeof(DialogManager));
		DialogManager dialogs = game.DialogManager;
		GameObject decisions = Make("DecisionsCanvas", null, typeof(RectTransform));
		GameObject messages = Make("MessagesCanvas", null, typeof(RectTransform));
		GameObject myMessages = Make("MyMessagesCanvas", null, typeof(RectTransform));
		Host.Set(dialogs, "decisionsCanvas", decisions);
		Host.Set(dialogs, "decisionButtonsHolder", Make("DecisionButtons", decisions.transform, typeof(RectTransform)));
		Host.Set(dialogs, "messagesCanvas", messages);
		Host.Set(dialogs, "messagesHolder", Make("Messages", messages.transform, typeof(RectTransform)));
		Host.Set(dialogs, "messageArrow", Make("Arrow", messages.transform, typeof(RectTransform), typeof(Image)));
		Host.Set(dialogs, "myMessagesCanvas", myMessages);
		Host.Set(dialogs, "myMessagesHolder", Make("MyMessages", myMessages.transform, typeof(RectTransform)));
		Host.Set(dialogs, "messagePrefab", Host.Prefab(() => new GameObject("Message", typeof(RectTransform), typeof(Text))));
		Host.Set(dialogs, "decisionButtonPrefab", Host.Prefab(() => {
			// The button starts with no parent and no click action; its click is wired to its own
			// DecisionItem.HandleClick once that component exists. Being inactive, the prefab
			// gives hidden clones, and Program lists a decision only once it is active and
			// enabled.
			Button button = MakeButton(null, "Decision", null, typeof(BoxCollider), typeof(DecisionItem));
			button.onClick.AddListener(button.GetComponent<DecisionItem>().HandleClick);
			button.gameObject.SetActive(false);
			return button.gameObject;
		}));

		// The branch holder is a child of Game's object but is assigned to Game's branchManager
		// here, because Common's loop covers only components on Game's own object.
		BranchManager branches = Make("Branches", game.transform, typeof(BranchManager)).GetComponent<BranchManager>();
		Host.Set(game, "branchManager", branches);
		MakeButton(Make("Hud", null, typeof(RectTransform)).transform, "Menu", game.ProgressManager.OpenMenu);
		return branches;
	}

	public static GameObject ActorPrefab(string name, Color color, bool isOurCharacter) {
		return Host.Prefab(() => {
			GameObject actor = new GameObject(name, typeof(RectTransform), typeof(Image), typeof(AudioSource), typeof(Actor), typeof(MyReticleActor));
			Host.Set(actor.GetComponent<Actor>(), "actorName", name);
			Host.Set(actor.GetComponent<Actor>(), "color", color);
			Host.Set(actor.GetComponent<Actor>(), "isOurCharacter", isOurCharacter);
			return actor;
		});
	}

	/// <summary>A branch under the manager; its actors stand in a row in front of the player.</summary>
	public static Branch MakeBranch(BranchManager manager, string name, Branch.BranchEnding ending, GameObject[] actors, params PageInfo[] pages) {
		Branch branch = Make(name, manager.transform, typeof(Branch)).GetComponent<Branch>();
		Host.Set(branch, "branchEnding", ending);
		// Actors stand at x 1, two units apart along z: with Cast, Robin (index 0) is at (1, 0, 0)
		// and Keeper (index 1) at (1, 0, 2).
		Host.Set(branch, "presentActors", actors.Select((a, i) => new PresentActor { actorPrefab = a, position = new Vector3(1f, 0f, 2f * i) }).ToArray());
		Host.Set(branch, "pages", pages);
		return branch;
	}

	public static PageInfo Page(int actor, string text) {
		// selectedActor indexes the branch's actor array, so with Cast, 0 is Robin and 1 is
		// Keeper.
		return new PageInfo { selectedActor = actor, text = text, starting = Branch.PageStarting.Normal };
	}

	public static GameObject[] Cast() {
		return new[] { ActorPrefab("Robin", Color.white, true), ActorPrefab("Keeper", new Color(1f, 0.6f, 0.2f), false) };
	}

	public static void Story() {
		BranchManager branches = StoryCommon("The lighthouse");
		GameObject[] cast = Cast();
		// Stay and Leave are made before Intro because Intro's decisions refer to them.
		Branch stay = MakeBranch(branches, "Stay", Branch.BranchEnding.Nothing, cast,
			Page(1, "Then we light the lamp together."), Page(0, "I will fetch the oil."));
		Branch leave = MakeBranch(branches, "Leave", Branch.BranchEnding.Scene, cast, Page(1, "The last boat leaves at dawn."));
		Host.Set(leave, "nextScene", SceneField("Ending"));
		// targetActorIndex 1 points Intro's choice at Keeper; only Intro is a starting branch.
		Branch intro = MakeBranch(branches, "Intro", Branch.BranchEnding.Decision, cast,
			Page(1, "Welcome to the old lighthouse."), Page(0, "Why did you bring me here?"), Page(1, "The lamp went dark. Will you stay?"));
		Host.Set(intro, "decisions", new[] {
			new Decision { nextBranch = stay, displayedText = "I will stay." },
			new Decision { nextBranch = leave, displayedText = "I want to leave." } });
		Host.Set(intro, "targetActorIndex", 1);
		Host.Set(branches, "startingBranches", new[] { intro });
	}

	public static void Ending() {
		BranchManager branches = StoryCommon("Epilogue");
		Branch epilogue = MakeBranch(branches, "Epilogue", Branch.BranchEnding.Nothing, Cast(), Page(0, "The lighthouse shines behind me."));
		Host.Set(branches, "startingBranches", new[] { epilogue });
	}

	public static void Menu() {
		Game game = Common("Menu");
		ProgressManager progress = game.ProgressManager;
		MenuManager menu = Make("Menu", null, typeof(MenuManager)).GetComponent<MenuManager>();
		Func<string, string, GameObject> panel = (field, title) => {
			GameObject p = Make(title, menu.transform, typeof(RectTransform));
			Label(p.transform, title);
			Host.Set(menu, field, p);
			return p;
		};
		Host.Set(menu, "leftSide", Make("LeftSide", menu.transform));
		Host.Set(menu, "rightSide", Make("RightSide", menu.transform));

		Transform start = panel("startPanel", "Main menu").transform;
		MakeButton(start, "New game", progress.RestartGame);
		Host.Set(menu, "initialContinueButton", MakeButton(start, "Continue", menu.Continue));
		Host.Set(menu, "initialLoadButton", MakeButton(start, "Load", menu.ActivateLoadPanel));
		MakeButton(start, "Credits", menu.ActivateCreditsPanel);
		Host.Set(menu, "exitButton", MakeButton(start, "Exit", menu.Quit));

		Transform pause = panel("pausePanel", "Paused").transform;
		MakeButton(pause, "Back to the game", menu.BackToPreviousScene);
		MakeButton(pause, "Save", menu.ActivateSavePanel);
		MakeButton(pause, "Load", menu.ActivateLoadPanel);
		MakeButton(pause, "Restart", menu.Restart);

		// One loop builds both panels, titled Save game and Load game, each with slots 0 to 2 and
		// a Back button.
		foreach (SavingSlot.Type type in new[] { SavingSlot.Type.Save, SavingSlot.Type.Load }) {
			Transform slots = panel(type == SavingSlot.Type.Save ? "savePanel" : "loadPanel", type + " game").transform;
			for (int i = 0; i < 3; i++) {
				// The copy is needed because a for loop's variable is shared by every iteration,
				// so each click would otherwise see the final value 3; the foreach variable type
				// is already fresh on each pass.
				int index = i;
				SavingSlot slot = MakeButton(slots, type + " slot " + i, () => {
					if (type == SavingSlot.Type.Save) menu.SaveGame(index); else menu.LoadGame(index);
				}, typeof(SavingSlot)).GetComponent<SavingSlot>();
				Host.Set(slot, "type", type);
				Host.Set(slot, "slotIndex", i);
				// GetComponentInChildren runs before the date label is added, so it returns the
				// slot's caption label; Program's Plain joins both labels' non-empty texts.
				Host.Set(slot, "sceneNameLabel", slot.GetComponentInChildren<Text>());
				Host.Set(slot, "dateTimeLabel", Label(slot.transform, string.Empty));
			}
			MakeButton(slots, "Back", menu.BackToPreviousPanel);
		}

		Transform credits = panel("creditsPanel", "Credits").transform;
		Label(credits, "Written and made by the story's team.");
		MakeButton(credits, "Back", menu.BackToPreviousPanel);
		Text waiting = Make("WaitingPanel", menu.transform, typeof(RectTransform), typeof(Text), typeof(Fading)).GetComponent<Text>();
		Host.Set(menu, "waitingPanel", waiting.gameObject);
		GameObject help = Make("HelpInfo", menu.transform, typeof(RectTransform));
		Label(help.transform, string.Empty);
		Host.Set(menu, "helpInfo", help);
	}
}
