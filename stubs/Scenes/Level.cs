// Stand-in of scene ScreenMosaics (the level) and of the prefabs it loads: WindowSummary, WindowIngame,
// WindowPause, PSalut, ParticlesRing.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void InstallLevel()
	{
		UnityEngine.SceneManagement.SceneManager.AddBuilder("ScreenMosaics", BuildLevel);
		Resources.AddPrefab("PSalut", () => Go("PSalut").AddComponent<ParticleSystem>().gameObject);
		Resources.AddPrefab("ParticlesRing", () => Go("ParticlesRing").AddComponent<ParticleSystem>().gameObject);
		Resources.AddPrefab("WindowSummary", () =>
		{
			var root = Ui("WindowSummary", null);
			root.AddComponent<Canvas>();
			root.AddComponent<CanvasGroup>();
			var summary = root.AddComponent<WSummary>();
			var picture = Ui("Picture", root.transform);
			picture.AddComponent<CanvasGroup>();
			Image("Cell", picture.transform);
			var w = Ui("Window", root.transform).transform;
			w.gameObject.AddComponent<Canvas>();
			Image("Back", w);
			Image("Panel", w);
			var stars = Enumerable.Range(1, 3).Select(i => Image("Star" + i, w, i - 2)).ToArray();
			var award = Image("Award", w);
			foreach (var t in new[] { "Title", "Time", "Task0", "Task1", "Task2" }) Text(t, w);
			Image("Icon", UiButton("ButtonClose", w, summary, "Close").transform);
			summary.Set("Stars", stars).Set("Award", award).Set("Picture", picture.AddComponent<WSummaryPicture>());
			return root;
		});
		Resources.AddPrefab("WindowIngame", () =>
		{
			var root = Window("WindowIngame", out var w);
			var menu = root.AddComponent<WIngame>();
			Text("Title", w);
			foreach (var b in new[] { "Restart", "Map", "Settings", "Help" }) UiButton("Button" + b, w, menu, b, "");
			UiButton("ButtonContinue", w, menu, "Close", "Continue");
			return root;
		});
		Resources.AddPrefab("WindowPause", () =>
		{
			var root = Ui("WindowPause", null);
			root.AddComponent<Canvas>();
			var pause = root.AddComponent<WPause>();
			Text("Text", root.transform);
			UiButton("ButtonContinue", root.transform, pause, "Close", "Continue");
			return root;
		});
	}

	// The level: the cells' template, the offered tile, the menu button, four buffs, the bottle with its
	// mini-game, the mouse switcher.
	static void BuildLevel()
	{
		var root = Go("ScreenMosaics");
		var level = root.AddComponent<ScreenMosaics>();
		var cells = Go("Cells", root.transform);
		var cell = Button<SpriteButton>("Cell", cells.transform, 0, 0, null, 0);
		Label("num", cell.transform);
		cell.gameObject.SetActive(false);
		var offer = Sprite("Offer", root.transform, 5, 2.5f);
		Label("num", offer.transform);
		Label("caption", Button<SpriteButton>("Menu", root.transform, 6, 3.4f, "OpenMenu").transform, 0, 0, "Menu");

		var buffs = new[] { "BuffDog", "BuffLamp", "BuffRocket", "BuffHammer" }.Select((name, i) =>
		{
			var b = Button<SpriteButtonBuff>(name, root.transform, -6, 2 - i * 1.2f, null, 0);
			foreach (var part in new[] { "base", "light", "dark", "progress_dark", "bar", "lock" }) Sprite(part, b.transform);
			var f = typeof(SpriteButtonBuff).GetField("BuffType", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
			f.SetValue(b, Enum.ToObject(f.FieldType, i));
			return b;
		}).ToArray();

		var bottle = Sprite("Bottle", root.transform, 5, -2.5f).gameObject.AddComponent<ButtonRunMG>();
		var mini = Go("Mini1010", root.transform);
		var game = mini.AddComponent<Mini1010>();
		var mcell = Button<SpriteButton>("Cell", mini.transform, -1.8f, 1.8f);
		mcell.parent = mini;
		var close = Button<SpriteButton>("MiniClose", mini.transform, 2.4f, 2.2f, "Close");
		close.parent = mini;
		game.Set("Cell", mcell);
		mini.SetActive(false);

		var switcher = Button<MouseSwitcher>("MouseSwitcher", root.transform, 6, -3.4f, null, 2);
		var ps = Go("Particles", switcher.transform).AddComponent<ParticleSystem>();
		switcher.gameObject.AddComponent<ButtonParticles>().Set("ps", ps);

		level.Set("Tiles", Arts("tile", 30)).Set("Cell", cell).Set("Offer", offer).Set("Buffs", buffs).Set("Bottle", bottle)
			.Set("IconsBonuses", Arts("bonus", 15)).Set("MusicTracks", new[] { "track03" });
		AddEventSystem(root.transform);
	}
}
