/*
 * Base class for every test. Its constructor restores the game's static fields, silences error
 * output, resets Host onto a fresh temporary folder and registers the example scenes, and Dispose
 * resets Host and deletes that folder. The helpers build a Test scene, find components by object
 * name, read private fields, and read Text lines and button labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test: the game's static state as at start, a fresh engine with the example's
/// scenes, and its own save folder.</summary>
public abstract class Play : IDisposable {
	/// <summary>
	/// Captured once, by the first test's constructor, then reused: dictionaries come back as new
	/// empty instances of their type, and every other field gets its captured value back.
	/// </summary>
	static Dictionary<FieldInfo, object> statics;
	protected readonly string folder = Directory.CreateTempSubdirectory().FullName;

	protected Play() {
		const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		// Only static fields of the game's assembly that are neither const nor readonly.
		statics = statics ?? typeof(Game).Assembly.GetTypes().SelectMany(t => t.GetFields(all))
			.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
		foreach (var pair in statics) {
			pair.Key.SetValue(null, pair.Value is IDictionary ? Activator.CreateInstance(pair.Value.GetType()) : pair.Value);
		}
		// Error output is dropped; a test that checks logging sets its own writer.
		Console.SetError(TextWriter.Null);
		Host.Reset(folder, folder);
		Scenes.Register();
	}

	public void Dispose() {
		Host.Reset(folder, folder);
		Directory.Delete(folder, true);
	}

	protected static void Custom(Action build) {
		Host.AddScene("Test", build);
		Host.LoadScene("Test");
	}

	/// <summary>A game scene whose branches the test makes with the example's cast.</summary>
	protected static Action StoryScene(Action<BranchManager, GameObject[]> build) {
		return () => build(Scenes.StoryCommon("Test"), Scenes.Cast());
	}

	protected static void Story(Action<BranchManager, GameObject[]> build) {
		Custom(StoryScene(build));
	}

	protected static T Get<T>(string name) {
		return Host.Find(name).GetComponent<T>();
	}

	protected static T Field<T>(object target, string name) {
		// Searches the type, then its base types; a name that no type declares runs past the top
		// of the chain and throws NullReferenceException.
		for (Type t = target.GetType(); ; t = t.BaseType) {
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) {
				return (T)f.GetValue(target);
			}
		}
	}

	protected static string[] Lines(string holder) {
		return Host.Find(holder).GetComponentsInChildren<Text>(true).Select(t => t.text).ToArray();
	}

	protected static Button Button(string label) {
		// Gives the first active and enabled button whose child Text matches, or null, in which
		// case Click throws.
		return UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.isActiveAndEnabled && b.GetComponentInChildren<Text>().text == label);
	}

	protected static string[] Labels() {
		return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled).Select(b => b.GetComponentInChildren<Text>().text).ToArray();
	}

	protected static void Click(string label) {
		Button(label).onClick.Invoke();
	}

	/// <summary>The Ending scene with the platform chosen at start, and more objects.</summary>
	protected static void OnPlatform(PlatformSwitcher.Platform platform, Action more = null) {
		Custom(() => {
			Scenes.Ending();
			Host.Set(Get<PlatformSwitcher>("PlatformSwitcher"), "initPlatform", platform);
			more?.Invoke();
		});
	}

	protected static Actor ActorIn(Branch branch, string name) {
		return branch.GetComponentsInChildren<Actor>(true).First(a => a.Name == name);
	}
}
