/*
 * Checks scene objects built on the Story or Ending scenes: camera placement and fades, toasts,
 * room and external textures, grid placement and labels, look controls, special events, the audio
 * player, fading panels, reversed normals, reticle visibility, vector helpers and attribute
 * logging. Time advances through Host.Run or Host.Frame, and private fields are set through
 * Host.Set.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class SceneObjectTests : Play {

	[Fact]
	public void CameraMovesToOurCharacterAndFadesOnceIgnoringCallsMidFade() {
		Host.LoadScene("Story");
		Host.Run(1f);
		CameraManager cameras = Game.Instance.CameraManager;
		// After a second of the Story scene, the camera rig stands at (10/3, 1.6, 0) with the
		// standard camera as its main camera.
		Assert.Equal(new Vector3(10f / 3f, 1.6f, 0f), cameras.transform.position);
		Assert.Same(Get<Camera>("StandardCamera"), cameras.ActiveMainCamera);
		Material sphere = Get<MeshRenderer>("FadeSphere").material;
		int completed = 0;
		cameras.CameraFade.OnNextFadeComplete += () => completed++;
		// A FadeIn right after FadeOut is ignored while the fade runs: at 0.9 s the sphere is
		// fully opaque and the callback has run once.
		cameras.CameraFade.FadeOut();
		cameras.CameraFade.FadeIn();
		Host.Run(0.4f);
		Assert.InRange(sphere.color.a, 0.4f, 0.7f);
		Host.Run(0.5f);
		Assert.Equal(new[] { 1f, 1f }, new[] { sphere.color.a, completed });
		// The next FadeIn clears the sphere within a second, but the count stays at 1: the handler
		// ran for the first fade only.
		cameras.CameraFade.FadeIn();
		Host.Run(1f);
		Assert.Equal(new[] { 0f, 1f }, new[] { sphere.color.a, completed });
	}

	[Fact]
	public void ToastFadesInAndOutAndLoadingToastKeepsItsProgressCurrent() {
		Host.LoadScene("Story");
		Host.Frame();
		// A one second toast appears at the camera position, is fading in at 0.1 s, fading out at
		// 1.15 s, and destroyed by 1.45 s.
		Game.Instance.Toaster.Show("Hello", 1f);
		GameObject toast = Host.Find("Toast(Clone)");
		Text text = toast.GetComponentInChildren<Text>();
		Assert.Equal(Game.Instance.CameraManager.transform.position, toast.transform.position);
		Host.Run(0.1f);
		Assert.InRange(text.canvasRenderer.GetAlpha(), 0.2f, 0.5f);
		Host.Run(1.05f);
		Assert.InRange(text.canvasRenderer.GetAlpha(), 0.2f, 0.9f);
		Host.Run(0.3f);
		Assert.False(toast);
		Game.Instance.Toaster.Show("One");
		// After a frame only the loading toast is left among the Fading objects; its text is the
		// prefix plus the progress as a percentage with two decimals.
		Game.Instance.Toaster.ShowLoading("Loading ");
		Host.Frame();
		Assert.Equal(new[] { "Loading 0.00%" }, UnityEngine.Object.FindObjectsOfType<Fading>().Select(f => f.GetComponentInChildren<Text>().text));
		// Within 0.2 s of starting to load Menu, the toast reads 90.00%.
		Game.Instance.SceneLoader.StartSceneTimeOut("Menu", 5f);
		Host.Run(0.2f);
		Assert.Equal("Loading 90.00%", Host.Find("Toast(Clone)").GetComponentInChildren<Text>().text);
	}

	/// <summary>
	/// Writes only the start of a PNG, up to its header's width and height; each is four bytes with
	/// the number in the last one, so values must stay below 256.
	/// </summary>
	static void WritePng(string folder, int width, int height) {
		byte[] header = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' };
		File.WriteAllBytes(Path.Combine(folder, "Textures", "front.png"), header.Concat(new[] { 0, 0, 0, width, 0, 0, 0, height }.Select(b => (byte)b)).ToArray());
	}

	[Fact]
	public void RoomTexturesAndExternalTexturesAreApplied() {
		Directory.CreateDirectory(Path.Combine(folder, "Textures"));
		WritePng(folder, 2, 3);
		Material fallback = new Material(Shader.Find("Standard")) { mainTexture = new Texture2D(4, 4) };
		Renderer[] sides = null;
		Custom(() => {
			Scenes.Ending();
			ExternalTexturesLoader loader = Scenes.Make("Walls", null, typeof(ExternalTexturesLoader)).GetComponent<ExternalTexturesLoader>();
			sides = Enumerable.Range(0, 6).Select(i => Scenes.Make("Side", loader.transform, typeof(MeshRenderer)).GetComponent<Renderer>()).ToArray();
			Host.Set(loader, "renderers", sides);
			Host.Set(loader, "defaultMaterial", fallback);
		});
		RoomTextureLoader room = Game.Instance.RoomTextureLoader;
		RoomTextureLoader.Materials materials = Field<RoomTextureLoader.Materials>(room, "materials");
		// The room's bottom material carries the bottom texture from the start, and SetSideTexture
		// puts a texture on one side's material at once.
		Assert.Same(Field<RoomTextureLoader.Textures>(room, "textures").bottom, materials.bottom.mainTexture);
		Texture stone = new Texture2D(1, 1);
		room.SetSideTexture(RoomTextureLoader.Side.Left, stone);
		Assert.Same(stone, materials.left.mainTexture);
		Host.Run(0.2f);
		// front.png, 2 by 3, goes onto the first renderer with clamped wrapping; the sixth
		// renderer keeps the default material's texture.
		Assert.Equal(new[] { 2, 3 }, new[] { sides[0].material.mainTexture.width, sides[0].material.mainTexture.height });
		Assert.Equal(TextureWrapMode.Clamp, sides[0].material.mainTexture.wrapMode);
		Assert.Same(fallback.mainTexture, sides[5].material.mainTexture);
		WritePng(folder, 5, 3);
		// Pressing R reads the files again, so the rewritten PNG, 5 pixels wide, shows after 0.1
		// s.
		Host.PressKey(KeyCode.R);
		Host.Run(0.1f);
		Assert.Equal(5, sides[0].material.mainTexture.width);
	}

	[Fact]
	public void GridPlacesInBlocksPresetsAndLabels() {
		Custom(() => {
			Scenes.Ending();
			GameObject floor = Scenes.Make("Floor", null, typeof(GridSystem));
			floor.GetComponent<GridSystem>().gridSize = new Vector3(5f, 5f, 5f);
			Host.Set(floor.GetComponent<GridSystem>(), "allowOutsideBlocks", true);
			PositionInGrid inGrid = Scenes.Make("InGrid", null, typeof(PositionInGrid)).GetComponent<PositionInGrid>();
			inGrid.transform.localPosition = new Vector3(0f, 7f, 0f);
			// InGrid goes to grid position (1, 1, 1) with y ignored, so its y of 7 stays: it lands
			// at (5/3, 7, 5/3), and PlaceAtIndex(0) later moves it to (-10/3, 7, 10/3).
			Host.Set(Host.Set(Host.Set(inGrid, "gridSystem", floor.GetComponent<GridSystem>()), "position", new Vector3(1f, 1f, 1f)), "ignoreY", true);
			GameObject plane = Scenes.Make("Plane", null);
			plane.transform.localScale = new Vector3(8f, 8f, 1f);
			Host.Set(Scenes.Make("Spot", null, typeof(PositionGrid)).GetComponent<PositionGrid>(), "referencePlane", plane);
			TestSceneController controller = Scenes.Make("Controller", null, typeof(TestSceneController)).GetComponent<TestSceneController>();
			Host.Set(controller, "floor", floor);
			Host.Set(controller, "testActorsHolder", Scenes.Make("Actors", null));
			Host.Set(controller, "gridLabelsHolder", Scenes.Make("Labels", null));
			Host.Set(controller, "gridLabelPrefab", Host.Prefab(() => new GameObject("GridLabel", typeof(RectTransform), typeof(Text))));
		});
		GridSystem grid = Game.Instance.GridSystem;
		Transform a = Scenes.Make("A", Scenes.Make("Moved", null).transform).transform, b = Scenes.Make("B", null).transform;
		// A's parent is raised to y 5, yet a's local y comes out 0; grid (1, 0, 2) becomes local
		// (10/3, 0, 20/3), while b at (3, 0, 0) ends at zero.
		a.parent.position = new Vector3(0f, 5f, 0f);
		grid.PlaceAtPosition(a, new Vector3(1f, 0f, 2f));
		grid.PlaceAtPosition(b, new Vector3(3f, 0f, 0f));
		Assert.Equal(new Vector3(10f / 3f, 10f / 3f, 10f / 3f), grid.GetBlockSize());
		Assert.Equal(new Vector3(10f / 3f, 0f, 20f / 3f), a.localPosition);
		Assert.Equal(Vector3.zero, b.localPosition);
		Host.Frame();
		Transform inGrid = Host.Find("InGrid").transform;
		Assert.Equal(new Vector3(5f / 3f, 7f, 5f / 3f), inGrid.localPosition);
		inGrid.GetComponent<PositionInGrid>().PlaceAtIndex(0);
		Assert.Equal(new Vector3(-10f / 3f, 7f, 10f / 3f), inGrid.localPosition);
		Get<PositionGrid>("Spot").PlaceAt("topleft");
		// On a plane scaled 8 by 8, topleft puts the spot at (-2, 0, 2).
		Assert.Equal(new Vector3(-2f, 0f, 2f), Host.Find("Spot").transform.localPosition);
		string[] labels = Lines("Labels");
		// There are 25 labels, one per cell of the 5 by 5 grid, named by coordinates such as -2,
		// 1.
		Assert.Equal(25, labels.Length);
		Assert.Contains("-2, 1", labels);
		// Keys A and F, acted on at the next frame, hide the actors holder and the floor.
		Host.PressKey(KeyCode.A);
		Host.PressKey(KeyCode.F);
		Host.Frame();
		Assert.False(Host.Find("Actors").activeSelf);
		Assert.False(Host.Find("Floor").activeSelf);
	}

	[Fact]
	public void LookControlsTurnTheViewAndFaceTheCamera() {
		OnPlatform(PlatformSwitcher.Platform.Standalone, () => {
			foreach (var part in new[] { ("Sign", typeof(LookAtCamera), 5f), ("Face", typeof(RotateToCamera), 5f), ("Smooth", typeof(SmoothLookAtCamera), -5f) }) {
				Scenes.Make(part.Item1, null, part.Item2).transform.position = new Vector3(10f / 3f, 1.6f, part.Item3);
			}
		});
		Host.Frame();
		Transform view = Host.Find("StandardCamera").transform;
		// LookAtCamera leaves the sign facing away from the camera along +z, while RotateToCamera
		// turns the face toward it.
		Assert.Equal(Vector3.forward, Host.Find("Sign").transform.forward);
		Assert.Equal(Vector3.back, Host.Find("Face").transform.forward);
		Host.SetAxis("Mouse X", 10f);
		Host.Frame();
		// One frame with Mouse X at 10 turns the camera 20 degrees; the 3 is the number of decimal
		// places compared.
		Assert.Equal(20f, view.localEulerAngles.y, 3);
		Host.PressKey(KeyCode.LeftArrow);
		Host.Frame();
		// The left arrow turns the view to face -x, and after 3 s the smooth looker faces the same
		// way.
		Assert.Equal(Vector3.left, view.forward);
		Host.Run(3f);
		Assert.Equal(Vector3.left, Host.Find("Smooth").transform.forward);
		view.GetComponent<TouchLook>().enabled = true;
		// A 30 pixel drag to the left with TouchLook on orbits the view: it stays 10 from
		// CameraRig and ends more than 1 to its left on x.
		Host.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-30f, 0f) });
		Host.Frame();
		Vector3 offset = view.position - Host.Find("CameraRig").transform.position;
		Assert.Equal(10f, offset.magnitude, 3);
		Assert.True(offset.x < -1f);
	}

	[Fact]
	public void SceneSpecialEventsShowHidePreloadPlayAndRestart() {
		AudioClip primary = AudioClip.Create("primary", 100, 1, 100, false);
		Custom(() => {
			Scenes.Ending();
			GameObject events = Scenes.Make("Events", null, typeof(AudioSource), typeof(MusicManager), typeof(BadEnding_SpecialEvents), typeof(Flying_SpecialEvents), typeof(I1Wback_SpecialEvents), typeof(I2_SpecialEvents));
			Host.Set(events.GetComponent<BadEnding_SpecialEvents>(), "checkpointScene", Scenes.SceneField("Story"));
			Host.Set(events.GetComponent<Flying_SpecialEvents>(), "angelsHolder", Scenes.Make("Angels", null, typeof(Image), typeof(Fading)));
			Host.Set(events.GetComponent<I1Wback_SpecialEvents>(), "hologram", Scenes.Make("Hologram", null));
			Host.Set(events.GetComponent<I1Wback_SpecialEvents>(), "hologramBranch", Scenes.MakeBranch(Game.Instance.BranchManager, "Hologram branch", Branch.BranchEnding.Nothing, Scenes.Cast(), Scenes.Page(1, "I am a message.")));
			I2_SpecialEvents arms = events.GetComponent<I2_SpecialEvents>();
			Host.Set(Host.Set(Host.Set(arms, "normalArms", Scenes.Make("Normal", null)), "attackingArms", Scenes.Make("Attacking", null)), "musicManager", events.GetComponent<MusicManager>());
			Host.Set(arms, "primaryAudioClip", primary);
		});
		I2_SpecialEvents i2 = Get<I2_SpecialEvents>("Events");
		// Neither arm object is active at start; ShowAttackingArms turns on only the attacking
		// one.
		Assert.False(Host.Find("Normal").activeSelf || Host.Find("Attacking").activeSelf);
		i2.ShowAttackingArms();
		Assert.False(Host.Find("Normal").activeSelf);
		Assert.True(Host.Find("Attacking").activeSelf);
		i2.PlayPrimaryAudio();
		Assert.Same(primary, Get<AudioSource>("Events").clip);
		Assert.True(Get<AudioSource>("Events").isPlaying);
		// Showing the hologram also plays its branch, whose one page then appears first in
		// Messages.
		Get<I1Wback_SpecialEvents>("Events").ShowHologram();
		Assert.True(Host.Find("Hologram").activeSelf);
		Assert.EndsWith("I am a message.", Lines("Messages")[0]);
		Get<I1Wback_SpecialEvents>("Events").HideHologram();
		Assert.False(Host.Find("Hologram").activeSelf);
		Flying_SpecialEvents flying = Get<Flying_SpecialEvents>("Events");
		// The angels image is fully faded in within 0.3 s.
		flying.ShowAngels();
		Host.Run(0.3f);
		Assert.Equal(1f, Get<Image>("Angels").canvasRenderer.GetAlpha());
		flying.HideAngels();
		// After a second the angels are hidden and Test is still active: the next scene only loads
		// in the background.
		flying.StartNextSceneAsyncLoading();
		Host.Run(1f);
		Assert.False(Host.Find("Angels").activeSelf);
		Assert.Equal("Test", SceneManager.GetActiveScene().name);
		Game.Instance.SceneLoader.StartNextSceneTimeOut(0f);
		Host.Run(1.5f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Host.LoadScene("Test");
		// Restarting from the checkpoint shows a Loading... toast by 1.05 s and reaches the Story
		// checkpoint scene by 2.25 s.
		Get<BadEnding_SpecialEvents>("Events").RestartFromCheckpoint();
		Host.Run(1.05f);
		Assert.Equal("Loading...", Host.Find("Toast(Clone)").GetComponentInChildren<Text>().text);
		Host.Run(1.2f);
		Assert.Equal("Story", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AudioPlayerFadesInAndPausesAfterHoldingAndFadingOut() {
		OnPlatform(PlatformSwitcher.Platform.Standalone, () => Scenes.Make("Music", null, typeof(AudioSource), typeof(AudioPlayer)));
		AudioSource source = Get<AudioSource>("Music");
		// Play starts the clip and raises the volume: about half at 0.26 s, and full by 0.76 s.
		Get<AudioPlayer>("Music").Play();
		Assert.True(source.isPlaying);
		Host.Run(0.26f);
		Assert.InRange(source.volume, 0.4f, 0.65f);
		Host.Run(0.5f);
		Assert.True(source.volume >= 1f);
		// After Pause it keeps playing at full volume through 2.9 s, then fades to 0 and stops by
		// 3.7 s.
		Get<AudioPlayer>("Music").Pause();
		Host.Run(2.9f);
		Assert.True(source.isPlaying && source.volume >= 1f);
		Host.Run(0.8f);
		Assert.False(source.isPlaying);
		Assert.True(source.volume <= 0f);
	}

	[Fact]
	public void FadingReversedNormalsVisibilityClearedAxesAndLogs() {
		OnPlatform(PlatformSwitcher.Platform.Standalone, () => {
			Scenes.Make("Panel", null, typeof(Image), typeof(Fading));
			Mesh mesh = Scenes.Make("Quad", null, typeof(MeshFilter), typeof(ReverseNormals)).GetComponent<MeshFilter>().mesh;
			mesh.normals = new[] { Vector3.up };
			mesh.triangles = new[] { 0, 1, 2 };
			Scenes.Make("Target", null, typeof(BoxCollider), typeof(ReticleTarget)).transform.position = new Vector3(10f / 3f, 1.6f, 10f);
		});
		Host.Frame();
		Fading panel = Get<Fading>("Panel");
		// FadeIn reaches full alpha within 0.3 s; DelayedFadeOut(0.5) leaves the panel active at
		// 0.6 s and inactive by 0.9 s.
		panel.FadeIn();
		Host.Run(0.3f);
		Assert.Equal(1f, panel.GetComponent<Image>().canvasRenderer.GetAlpha());
		panel.DelayedFadeOut(0.5f);
		Host.Run(0.6f);
		Assert.True(panel.gameObject.activeSelf);
		Host.Run(0.3f);
		Assert.False(panel.gameObject.activeSelf);
		panel.FadeOut();
		Host.Run(0.1f);
		// A FadeIn 0.1 s into a FadeOut keeps the panel active.
		panel.FadeIn();
		Host.Run(0.5f);
		Assert.True(panel.gameObject.activeSelf);
		Mesh quad = Get<MeshFilter>("Quad").mesh;
		// ReverseNormals negates the normal and swaps the triangle's first two indices, turning
		// (0, 1, 2) into (1, 0, 2).
		Assert.Equal(new[] { -Vector3.up }, quad.normals);
		Assert.Equal(new[] { 1, 0, 2 }, quad.triangles);
		ReticleTarget target = Get<ReticleTarget>("Target");
		// The target in front of the camera at z 10 counts as visible; moved behind it to z -10,
		// it does not.
		Assert.True(target.IsVisible);
		target.transform.position = new Vector3(0f, 1.6f, -10f);
		Assert.False(target.IsVisible);
		Vector3 v = new Vector3(1f, 2f, 3f);
		v.ClearX();
		v.ClearZ();
		Assert.Equal(new Vector3(0f, 2f, 0f), v);
		StringWriter log = new StringWriter();
		Console.SetError(log);
		Game.Instance.AtributeManager.Insert("trust", 1);
		// The log reaches the writer set through Console.SetError just before.
		DebugExtension.LogAttributes(Game.Instance.AtributeManager.Atributes);
		Assert.Contains("trust = 1", log.ToString());
		Assert.Equal(new[] { "Robin", "Keeper" }, Get<Branch>("Epilogue").GetPresentActorNames());
	}
}
