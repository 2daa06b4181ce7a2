// Stand-in of scene ScreenMain and of the prefabs it loads first (AudioSource, CameraUI, WindowEdit).
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void InstallMain()
	{
		UnityEngine.SceneManagement.SceneManager.AddBuilder("ScreenMain", BuildMain);
		Resources.AddPrefab("AudioSource", () =>
		{
			var go = Go("AudioSource");
			go.AddComponent<AudioSource>();
			go.AddComponent<AudioListener>().enabled = false;
			go.AddComponent<AudioManager>();
			return go;
		});
		Resources.AddPrefab("CameraUI", () =>
		{
			var go = Go("CameraUI");
			go.AddComponent<Camera>();
			go.AddComponent<CameraUI>();
			return go;
		});
		Resources.AddPrefab("WindowEdit", () =>
		{
			var root = Window("WindowEdit", out var w);
			var edit = root.AddComponent<WEdit>();
			Text("Title", w);
			var comment = Text("Comment", w);
			var field = Image("Editor", w).gameObject.AddComponent<InputField>();
			field.placeholder = Text("Placeholder", field.transform);
			field.textComponent = Text("Text", field.transform);
			field.onValueChanged.AddPersistent(edit, "OnEditorUpdate");
			UiButton("ButtonOK", w, edit, "SetPlayerName", "OK");
			UiButton("ButtonCancel", w, edit, "Close", "Cancel");
			edit.Set("Editor", field).Set("Comment", comment);
			return root;
		});
	}

	// The main menu: sky and parallax groups, the logo, the welcome line and the menu's sprite buttons.
	static void BuildMain()
	{
		var root = Go("ScreenMain");
		var screen = root.AddComponent<ScreenMain>();
		var sky = Sprite("sky", root.transform);
		var hills = Go("hills", root.transform);
		Sprite("hill", hills.transform, 0, -2);
		Sprite("game_logo", root.transform, 0, 2.5f);
		var ui = Go("UIMain", root.transform);
		var welcome = Label("WelcomePlayer", ui.transform, 0, 1.2f);
		string[] menu = { "Play", "OpenMap", "Free", "OpenFree", "Profiles", "OpenProfiles", "Settings", "OpenSettings", "Help", "OpenHelp", "Exit", "OpenExit" };
		for (int i = 0; i < menu.Length; i += 2)
			Label("caption", Button<SpriteButton>(menu[i], ui.transform, 0, 0.5f - i * 0.35f, menu[i + 1]).transform, 0, 0, menu[i]);
		screen.Set("WelcomePlayer", welcome).Set("GroupParallax", new[] { sky.gameObject, hills }).Set("SpeedParallax", 0.05f).Set("MusicTracks", new[] { "track01" });
		AddEventSystem(root.transform);
	}
}
