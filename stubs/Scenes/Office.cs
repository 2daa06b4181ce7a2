// Stand-in of scene ScreenOffice (free-play level chooser or shop) and of the prefab WindowUpgradePopup.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void InstallOffice()
	{
		UnityEngine.SceneManagement.SceneManager.AddBuilder("ScreenOffice", BuildOffice);
		Resources.AddPrefab("WindowUpgradePopup", () =>
		{
			var root = Window("WindowUpgradePopup", out var w);
			var popup = root.AddComponent<WUpgradePopup>();
			UiButton("ButtonClose", w, popup, "Close");
			// Images 2..6: arrow, left and right circles, current and next icons
			foreach (var n in new[] { "Arrow", "CircleLeft", "CircleRight", "Current", "Next" }) Image(n, w);
			popup.ButtonUpgrade = UiButton("ButtonUpgrade", w, popup, "Upgrade", "");
			popup.TextComment = Text("TextComment", w);
			return root;
		});
	}

	// The office with its silhouette; the shop's panels, trophies and decor; the free-play chooser and the back button in UIOffice.
	static void BuildOffice()
	{
		var root = Go("ScreenOffice");
		var office = root.AddComponent<ScreenOffice>();
		Sprite("office", root.transform);
		Sprite("siluet", root.transform, -6, 1.5f);

		var shopStuff = Go("StuffShop", root.transform);
		var shop = Go("InSceneShop", shopStuff.transform);
		var multi = new[] { "ButtonBuffs", "ShowBuffsIcons", "ButtonDecor", "ShowDecorIcons" };
		var switches = Enumerable.Range(0, 2).Select(i =>
		{
			var b = Button<SpriteButtonMulti>(multi[i * 2], shop.transform, -6, -2.5f - i, multi[i * 2 + 1]);
			b.parent = shop;
			return b.Set("icons", Arts("switch", 2)).Set("icon", Sprite("icon", b.transform)).Set("attn", OfficeMark(b.transform));
		}).ToArray();
		shop.AddComponent<InSceneShop>().Set("Bank", Label("Bank", shop.transform, 5, 3.4f)).Set("Award", Sprite("Award", shop.transform).gameObject)
			.Set("SwitchButtons", switches).IconsBonuses = Arts("bonus", 15);
		foreach (var (panel, name, y) in new[] { ("buffs", "Buff", -4.5f), ("decor", "Decor", -3f) })
		{
			var p = Go("buttons_panel_" + panel, shopStuff.transform, 0, y);
			for (int i = 0; i < 5; i++)
			{
				var b = Button<SpriteButtonUpgrade>("Upgrade" + name + i, p.transform, (i - 2) * 1.5f, 0);
				Sprite("icon", b.transform);
				OfficeMark(b.transform);
			}
		}
		var trophies = Go("Trophy", shopStuff.transform, 0, 2);
		for (int i = 0; i < 12; i++)
		{
			var t = Button<Trophy>("trophy_" + i, trophies.transform, (i % 6 - 2.5f) * 1.2f, i / 6 * -1.2f, null, 2);
			t.Set("count", Label("count", t.transform, 0, -0.4f));
		}
		var decor = Go("Decor", shopStuff.transform);
		for (int i = 0; i < 25; i++) Sprite("item", Go("decor_" + i, decor.transform, (i % 5 - 2) * 2, 2 - i / 5).transform, 0, 0, "decor" + i);

		var ui = Go("UIOffice");
		var back = Button<SpriteButton>("ButtonBack", ui.transform, -6, 3.4f, "Close");
		back.parent = root;
		var freeStuff = Go("StuffFree", ui.transform);
		var free = Go("InSceneFree", freeStuff.transform);
		var inFree = free.AddComponent<InSceneFree>();
		var level = Button<SpriteButtonFrame>("LevelButton", freeStuff.transform, 0, 0, "OpenLevel", 2);
		level.parent = free;
		level.Set("onUpLocked", "OpenLockedInfo").Set("icon", Sprite("icon", level.transform)).Set("label", Label("label", level.transform, 0, -0.6f))
			.Set("tick", Sprite("tick", level.transform, 0.5f, 0.5f)).Set("time", Label("time", level.transform, 0, -0.8f));
		var arrows = new[] { "ArrowLeft", "ShiftLeft", "ArrowRight", "ShiftRight" };
		var shifts = Enumerable.Range(0, 2).Select(i =>
		{
			var b = Button<SpriteButton>(arrows[i * 2], freeStuff.transform, i * 12 - 6, 0, arrows[i * 2 + 1]);
			b.parent = free;
			return b;
		}).ToArray();
		inFree.Set("SceneParent", office).Set("LevelButton", level).Set("ScrollGroup", Go("ScrollGroup", freeStuff.transform))
			.Set("ButtonLeft", shifts[0]).Set("ButtonRight", shifts[1])
			.Set("LabelPages", Label("LabelPages", freeStuff.transform, 0, -3.4f)).Set("LabelTitle", Label("LabelTitle", freeStuff.transform, 0, 3.4f));

		office.Set("StuffFree", freeStuff).Set("StuffShop", shopStuff).Set("MusicTracks", new[] { "track02" }).Set("UnloadAfterForward", false);
		AddEventSystem(root.transform);
	}

	// A hidden tick/plus/attention mark.
	static ExtraIcon OfficeMark(Transform parent)
	{
		var sr = Sprite("extra", parent, 0.4f, 0.4f);
		sr.gameObject.SetActive(false);
		return sr.gameObject.AddComponent<ExtraIcon>().Set("sprites", Arts("extra", 3));
	}
}
