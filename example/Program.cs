// The start: does Unity's part for the example's scenes in a console. It loads the menu and runs
// frames; like a screen it prints each text that appears and lists the active buttons. Type a
// button's number to click it, "esc" to press Escape, or nothing to let time pass.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();

	public static void Main() {
		string saves = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "vr-story");
		Directory.CreateDirectory(saves);
		Host.Reset(saves, AppContext.BaseDirectory);
		Scenes.Register();
		Host.LoadScene("Menu");
		while (!Host.QuitRequested) {
			Button[] buttons = RunUntilStill();
			if (Host.QuitRequested) {
				break;
			}
			for (int i = 0; i < buttons.Length; i++) {
				Console.WriteLine("  " + (i + 1) + ") " + Plain(buttons[i]) + (buttons[i].IsInteractable() ? "" : " (disabled)"));
			}
			Console.Write("> ");
			string line = Console.ReadLine();
			if (line == null) {
				break;
			}
			if (line.Trim() == "esc") {
				Host.PressKey(KeyCode.Escape);
			} else if (int.TryParse(line, out int n) && n >= 1 && n <= buttons.Length && buttons[n - 1].IsInteractable()) {
				buttons[n - 1].onClick.Invoke();
			}
		}
	}

	/// <summary>Runs frames until nothing new has shown for three seconds of game time.</summary>
	static Button[] RunUntilStill() {
		float still = 0f;
		string before = string.Empty;
		for (float time = 0f; still < 3f && time < 120f && !Host.QuitRequested; time += Time.deltaTime) {
			Host.Frame();
			bool printed = PrintNewTexts();
			string now = string.Join("|", Buttons().Select(Plain));
			still = printed || now != before ? 0f : still + Time.deltaTime;
			before = now;
		}
		return Buttons();
	}

	static Button[] Buttons() {
		return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled).ToArray();
	}

	static bool PrintNewTexts() {
		Text[] texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && t.transform.parent?.GetComponent<Button>() == null).ToArray();
		foreach (Text gone in shown.Keys.Except(texts).ToList()) {
			shown.Remove(gone);
		}
		bool printed = false;
		foreach (Text text in texts.Where(t => !shown.TryGetValue(t, out string s) || s != t.text)) {
			shown[text] = text.text;
			if (text.text.Length > 0) {
				Console.WriteLine(Regex.Replace(text.text, "<[^>]*>", string.Empty));
				printed = true;
			}
		}
		return printed;
	}

	static string Plain(Button button) {
		return string.Join(" ", button.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0));
	}
}
