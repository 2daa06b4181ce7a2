// Stand-in of scene ScreenMap (the campaign map) and of the prefabs it opens (WindowInfo, WindowDialog, WindowCase).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	static void InstallMap()
	{
		UnityEngine.SceneManagement.SceneManager.AddBuilder("ScreenMap", BuildMap);
		Resources.AddPrefab("WindowInfo", () =>
		{
			var root = Window("WindowInfo", out var w);
			var info = root.AddComponent<WInfo>();
			Text("Text", w);
			UiButton("ButtonClose", w, info, "Close");
			return root;
		});
		Resources.AddPrefab("WindowDialog", () =>
		{
			var root = Window("WindowDialog", out var w);
			var dialog = root.AddComponent<WDialog>();
			UiButton("Next", w, root, "SendMessage", null, "NextReply");
			for (int c = 1; c <= 3; c++)
			{
				var ch = Ui("Char" + c, w);
				Image("part0", ch.transform);
				Image("part1", ch.transform);
			}
			dialog.Set("Reply", Text("Reply", w)).Set("PressAnywhere", Text("PressAnywhere", w));
			return root;
		});
		Resources.AddPrefab("WindowCase", () =>
		{
			var root = Window("WindowCase", out var w);
			var wcase = root.AddComponent<WCase>();
			var box = Image("Case", w);
			for (int i = 1; i <= 12; i++)
			{
				var t = Image("Item" + i, box.transform).gameObject.AddComponent<EventTrigger>();
				t.triggers.Add(Entry(EventTriggerType.PointerEnter, wcase, "ShowDesc", i));
				t.triggers.Add(Entry(EventTriggerType.PointerExit, wcase, "HideDesc"));
			}
			var desc = Ui("Desc", w);
			Text("Text", desc.transform);
			UiButton("ButtonClose", w, wcase, "Close");
			wcase.Set("Case", box.gameObject).Set("Desc", desc);
			return root;
		});
	}

	static EventTrigger.Entry Entry(EventTriggerType type, Object target, string method, object arg = null)
	{
		var e = new EventTrigger.Entry { eventID = type };
		if (arg != null) e.callback.AddPersistent(target, method, arg); else e.callback.AddPersistent(target, method);
		return e;
	}

	// The map: camera, tile dummy, panels top (title, bank, back, chapter points), bottom (frames, arrows, switches, item), left (missions).
	static void BuildMap()
	{
		var root = Go("ScreenMap");
		var screen = root.AddComponent<ScreenMapTiles>();
		var cam = Go("CameraZoom", root.transform).AddComponent<Camera>();
		var dummy = Sprite("Dummy", Go("Map", root.transform).transform);
		Transform top = Go("PanelTop", root.transform).transform, bottom = Go("PanelBottom", root.transform).transform, left = Go("PanelLeft", root.transform).transform;

		var title = Label("Title", top, 0, 3.5f);
		var bank = Label("Bank", top, 5.5f, 3.5f);
		Button<SpriteButton>("Back", top, -6.2f, 3.5f, "Close");
		var line = Sprite("SliderLine", top, 0, 3);
		var point = Button<ButtonPoint>("Point", top, -4.16f, 3, "OpenChapter", 2);
		var curr = Sprite("SliderCurr", top, -4.16f, 3);

		var frame = Button<SpriteButtonFrameMap>("FrameLevel", bottom, -3.75f, -2.8f, null, 2);
		var stars = Sprite("Stars", frame.transform, 0, -0.4f).gameObject;
		for (int i = 0; i < 3; i++) Sprite("Star", stars.transform);
		var desc = Go("Desc", frame.transform, 0, 0.8f);
		desc.SetActive(false);
		frame.Set("labelNum", Label("Num", frame.transform, 0, 0.5f)).Set("icon", Sprite("Icon", frame.transform)).Set("stars", stars).Set("desc", desc)
			.Set("title", Label("Result", desc.transform)).Set("time", Label("Time", desc.transform, 0, -0.3f)).Set("icons", Arts("frame_icon", 2))
			.Set("glow", Sprite("Glow", frame.transform).gameObject);
		var arrowLeft = Button<SpriteButton>("ArrowLeft", bottom, -5.2f, -2.8f, "ShiftLeft", 6);
		var arrowRight = Button<SpriteButton>("ArrowRight", bottom, 5.2f, -2.8f, "ShiftRight", 6);
		var item = Go("Item", bottom, 6.4f, -1.4f).AddComponent<ItemCase>();
		item.Set("items", Arts("item", 12)).Set("icon", Sprite("Icon", item.transform)).Set("label", Label("Label", item.transform, 0, -0.6f));
		item.gameObject.SetActive(false);

		var mission = Go("Mission", left, -5.5f, 2).AddComponent<PanelMission>();
		mission.Set("label", Label("Label", mission.transform)).Set("tick", Sprite("Tick", mission.transform, -0.4f));

		screen.Set("CameraZoom", cam).Set("PanelTop", top.gameObject).Set("PanelBottom", bottom.gameObject).Set("PanelLeft", left.gameObject)
			.Set("FrameLevel", frame).Set("Mission", mission).Set("ArrowLeft", arrowLeft).Set("ArrowRight", arrowRight).Set("Bank", bank).Set("Title", title)
			.Set("SliderLine", line.gameObject).Set("SliderPoint", point).Set("SliderCurr", curr.gameObject).Set("Dummy", dummy)
			.Set("SwitchButtons", new[] { Switch("Office", bottom, -2.4f, "OpenOffice"), Switch("Suitcase", bottom, -3.4f, "OpenCase") })
			.Set("Item", item).Set("MusicTracks", new[] { "track02" });
		AddEventSystem(root.transform);
	}

	// An office/case switch button: its icon and the attention mark.
	static SpriteButtonMulti Switch(string name, Transform parent, float y, string onUp)
	{
		var b = Button<SpriteButtonMulti>(name, parent, 6.4f, y, onUp);
		var attn = Sprite("Attn", b.transform, 0.3f, 0.3f).gameObject.AddComponent<ExtraIcon>().Set("sprites", Arts("extra_icon", 3));
		return b.Set("icons", Arts(name + "_icon", 2)).Set("icon", Sprite("Icon", b.transform)).Set("attn", attn);
	}
}
