// Stand-in of the main menu's window prefabs: WindowProfiles, WindowConfirm, WindowSettings, WindowCredits, WindowHelp, WindowStory.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void InstallWindows()
	{
		Resources.AddPrefab("WindowProfiles", () =>
		{
			var root = Window("WindowProfiles", out var w);
			var p = root.AddComponent<WProfiles>();
			Text("Title", w);
			UiButton("ButtonCreate", w, p, "ProfileCreate", "");
			UiButton("ButtonDelete", w, p, "ProfileDelete", "");
			for (int i = 0; i < 5; i++) UiButton("Profile" + i, w, p, "ProfileSelect", "", i);
			UiButton("ButtonContinue", w, p, "Continue", "Continue");
			return root;
		});
		Resources.AddPrefab("WindowConfirm", () =>
		{
			var root = Window("WindowConfirm", out var w);
			var c = root.AddComponent<WConfirm>();
			Text("Text", w);
			UiButton("ButtonOK", w, c, "OK", "OK");
			UiButton("ButtonCancel", w, c, "Cancel", "Cancel");
			return root;
		});
		Resources.AddPrefab("WindowSettings", () =>
		{
			var root = Window("WindowSettings", out var w);
			var s = root.AddComponent<WSettings>();
			Text("Title", w);
			s.Set("SliderSound", SettingSlider("SliderSound", w, s, "SetSoundVolume")).Set("SliderMusic", SettingSlider("SliderMusic", w, s, "SetMusicVolume"));
			s.Set("ToggleCursor", SettingToggle("ToggleCursor", w, s, "SetCursor")).Set("ToggleFullscreen", SettingToggle("ToggleFullscreen", w, s, "SetFullscreen"));
			s.Set("ToggleExpert", SettingToggle("ToggleExpert", w, s, null));
			UiButton("ButtonCredits", w, s, "OpenCredits", "");
			foreach (var name in new[] { "Tiles", "Colors" })
			{
				var g = Ui(name, w).AddComponent<ToggleGroup>();
				for (int i = 1; i <= 3; i++)
				{
					var t = Ui(i.ToString(), g.transform).AddComponent<Toggle>();
					t.group = g;
					t.SetIsOnWithoutNotify(i == 1);
					t.onValueChanged.AddPersistent(s, "SetTile");
				}
			}
			UiButton("ButtonContinue", w, s, "Continue", "Continue");
			return root;
		});
		Resources.AddPrefab("WindowCredits", () =>
		{
			var root = Window("WindowCredits", out var w);
			var c = root.AddComponent<WCredits>();
			for (int i = 0; i < 14; i++) Text("Line" + i, w);
			UiButton("ButtonClose", w, c, "Close", "Close");
			return root;
		});
		Resources.AddPrefab("WindowHelp", () =>
		{
			var root = Ui("WindowHelp", null);
			root.AddComponent<Canvas>();
			root.AddComponent<CanvasGroup>();
			var h = root.AddComponent<WHelp>();
			root.AddComponent<Image>();
			root.AddComponent<Button>().onClick.AddPersistent(h, "Close");
			var ui = Ui("UI", root.transform).transform;
			Text("Title", ui);
			var pagesLabel = Text("LabelPages", ui);
			var left = UiButton("ButtonLeft", ui, h, "ShiftLeft");
			var right = UiButton("ButtonRight", ui, h, "ShiftRight");
			UiButton("ButtonClose", ui, h, "Close");
			var pages = Ui("Pages", root.transform);
			pages.AddComponent<Canvas>();
			int[] lines = { 7, 6, 3, 6, 5 };
			for (int p = 0; p < lines.Length; p++)
			{
				var page = Ui("Page" + (p + 1), pages.transform);
				page.AddComponent<Canvas>();
				for (int i = 0; i < lines[p]; i++) Text("Line" + i, page.transform);
			}
			h.Set("ButtonLeft", left).Set("ButtonRight", right).Set("LabelPages", pagesLabel).Set("UI", ui.gameObject);
			return root;
		});
		Resources.AddPrefab("WindowStory", () =>
		{
			var root = Window("WindowStory", out var w);
			var s = root.AddComponent<WStory>();
			s.Set("Pic", Image("Pic", w));
			Text("Title", w);
			Text("Text", w);
			UiButton("ButtonClose", w, s, "Close", "Close");
			return root;
		});
	}

	// A slider with its label, its SliderHandler and its value wired to a method of the window.
	static Slider SettingSlider(string name, Transform parent, WSettings target, string method)
	{
		var s = Ui(name, parent).AddComponent<Slider>();
		s.gameObject.AddComponent<SliderHandler>();
		Text("Label", s.transform);
		s.onValueChanged.AddPersistent(target, method);
		return s;
	}

	static Toggle SettingToggle(string name, Transform parent, WSettings target, string method)
	{
		var t = Ui(name, parent).AddComponent<Toggle>();
		Text("Label", t.transform);
		if (method != null) t.onValueChanged.AddPersistent(target, method);
		return t;
	}
}
