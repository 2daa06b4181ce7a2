/*
 * Loads game data from StreamingAssets into static fields: whitespace tables for upgrades and
 * chapters, and a Tiled TMX map read with XmlDocument into tile images, ground and road cells and
 * placed objects. Each loader replaces its own lists, so calling it again drops the earlier data.
 * Numbers that cannot be parsed read as 0 rather than failing.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

public class Config {

	public static UpgradedObject[] Upgrades;
	public static List<ImportedChapter> Chapters = new List<ImportedChapter>();
	public static List<ImportedTask> Tasks = new List<ImportedTask>();
	public static List<ImportedObject> MapImages = new List<ImportedObject>();
	public static List<ImportedObject> Grounds = new List<ImportedObject>();
	public static List<ImportedObject> Roads = new List<ImportedObject>();
	public static List<ImportedObject> MapObjects = new List<ImportedObject>();

	/// <summary>
	/// Tiled keeps flip flags in the top three bits of a gid, and this mask keeps the low 29 bits
	/// that name the tile.
	/// </summary>
	const uint GidMask = 0x1FFFFFFF;	// без флагов отражения Tiled

	// строки файла без пустых и без комментариев (#), поля через пробел
	static List<int[]> ReadTable(string _file) {
		List<int[]> rows = new List<int[]>();
		string text = ReadText(_file);
		foreach (string line in text.Split('\n')) {
			string s = line.Trim();
			if (s.Length == 0 || s.StartsWith("#"))
				continue;
			string[] parts = s.Split(new char[] {' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			int[] row = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				int.TryParse(parts[i], out row[i]);
			rows.Add(row);
		}
		return rows;
	}

	static string ReadText(string _file) {
		byte[] bytes = Reg.FileReader.ReadFileBin(Path.Combine(Application.streamingAssetsPath, _file));
		// The byte-order mark is trimmed so the first key or field parses.
		return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
	}

	// config/upgrades.txt: id price1 price2 (0..4 бусты, 5..29 декор)
	public static void ReadUpgradesConfig() {
		List<int[]> rows = ReadTable("config/upgrades.txt");
		// The table always has 30 entries whatever the file holds. Ids 0-4 are named buff0-buff4
		// and 5-29 decor1-decor25. price[0] stays 0, and prev is the id before, so it is -1 for
		// the first.
		Upgrades = new UpgradedObject[30];
		for (int i = 0; i < Upgrades.Length; i++) {
			Upgrades[i].id = i;
			Upgrades[i].name = (i < 5) ? "buff" + i : "decor" + (i - 4);
			Upgrades[i].price = new int[3];
			Upgrades[i].prev = i - 1;
		}
		foreach (int[] r in rows) {
			// Short rows and unknown ids are skipped, a later row for the same id overwrites an
			// earlier one, and a missing third column gives price 0.
			if (r.Length < 2 || r[0] < 0 || r[0] >= Upgrades.Length)
				continue;
			Upgrades[r[0]].price[1] = r[1];
			Upgrades[r[0]].price[2] = (r.Length > 2) ? r[2] : 0;
		}
	}

	// config/chapters.txt: id type minigame level chapter additem addtask endtask dialog
	public static void ReadChapter() {
		Chapters = new List<ImportedChapter>();
		foreach (int[] r in ReadTable("config/chapters.txt")) {
			// Rows with fewer than nine fields are skipped, and extra fields are ignored.
			if (r.Length < 9)
				continue;
			ImportedChapter c = new ImportedChapter();
			c.id = r[0];
			c.type = r[1];
			c.minigame = r[2];
			c.level = r[3];
			c.chapter = r[4];
			c.additem = r[5];
			c.addtask = r[6];
			c.endtask = r[7];
			c.dialog = r[8];
			Chapters.Add(c);
		}
	}

	// map/map.tmx (Tiled): тайлсеты -> MapImages, слои ground/road -> Grounds/Roads, объекты -> MapObjects
	public static void ReadMapTmx() {
		MapImages = new List<ImportedObject>();
		Grounds = new List<ImportedObject>();
		Roads = new List<ImportedObject>();
		MapObjects = new List<ImportedObject>();

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(ReadText("map/map.tmx"));
		XmlElement map = doc.DocumentElement;
		List<int> firstGids = new List<int>();

		// A tileset with one image becomes a single entry spanning tilecount tiles, while each
		// tile that has its own image becomes an entry with gid firstgid + id.
		foreach (XmlElement ts in map.GetElementsByTagName("tileset")) {
			int first = Int(ts, "firstgid");
			firstGids.Add(first);
			XmlElement img = ts["image"];
			if (img != null) {
				ImportedObject o = Image(img, first, ts.GetAttribute("name"));
				o.width = Int(ts, "tilewidth");
				o.height = Int(ts, "tileheight");
				o.count = Int(ts, "tilecount");
				MapImages.Add(o);
			}
			foreach (XmlElement t in ts.GetElementsByTagName("tile")) {
				if (t["image"] != null)
					MapImages.Add(Image(t["image"], first + Int(t, "id"), ts.GetAttribute("name")));
			}
		}
		// Sorted ascending so the loop below keeps the largest firstgid that is not above the gid.
		firstGids.Sort();

		foreach (XmlElement layer in map.GetElementsByTagName("layer")) {
			string name = layer.GetAttribute("name");
			// Only layers named ground or road are read.
			List<ImportedObject> list = (name == "ground") ? Grounds : (name == "road") ? Roads : null;
			if (list == null)
				continue;
			int w = Int(layer, "width");
			string[] cells = layer["data"].InnerText.Split(new char[] {',', '\n', '\r', ' ', '\t'}, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < cells.Length; i++) {
				// For example, with firstgids 1 and 65, gid 70 gives first 65 and type 6, and cell
				// 23 in a 10-wide layer gives x 3, y 2.
				int gid = (int)(uint.Parse(cells[i]) & GidMask);
				if (gid == 0)
					continue;
				// Stays 1 when no tileset starts at or below the gid.
				int first = 1;
				foreach (int f in firstGids)
					if (f <= gid)
						first = f;
				ImportedObject o = new ImportedObject();
				o.x = i % w;
				o.y = i / w;
				o.type = gid - first + 1;
				o.id = gid;
				o.group = name;
				list.Add(o);
			}
		}

		foreach (XmlElement group in map.GetElementsByTagName("objectgroup")) {
			foreach (XmlElement e in group.GetElementsByTagName("object")) {
				uint gid = 0;
				uint.TryParse(e.GetAttribute("gid"), out gid);
				ImportedObject o = new ImportedObject();
				o.id = (int)(gid & GidMask);
				// Following Tiled, the top bit flips horizontally and the next bit vertically.
				o.flipx = (gid & 0x80000000) != 0;
				o.flipy = (gid & 0x40000000) != 0;
				o.name = e.GetAttribute("name");
				o.group = group.GetAttribute("name");
				// These are Tiled's pixel coordinates, unchanged.
				o.x = Float(e, "x");
				o.y = Float(e, "y");
				o.width = Mathf.RoundToInt(Float(e, "width"));
				o.height = Mathf.RoundToInt(Float(e, "height"));
				o.angle = Float(e, "rotation");
				// The type comes from the "type" attribute, or else from "class"; a custom
				// property named type overrides both, and text that is not a number gives 0.
				string type = e.HasAttribute("type") ? e.GetAttribute("type") : e.GetAttribute("class");
				foreach (XmlElement p in e.GetElementsByTagName("property"))
					if (p.GetAttribute("name") == "type")
						type = p.GetAttribute("value");
				int.TryParse(type, out o.type);
				MapObjects.Add(o);
			}
		}
	}

	static ImportedObject Image(XmlElement _img, int _gid, string _group) {
		string src = _img.GetAttribute("source");
		int dot = src.LastIndexOf('.');
		ImportedObject o = new ImportedObject();
		// The extension is cut only when the last dot comes after the last slash, so "a.b/c" stays
		// as it is.
		o.path = (dot > src.LastIndexOf('/')) ? src.Substring(0, dot) : src;	// map/ground.png -> map/ground
		o.name = Path.GetFileName(o.path);
		o.group = _group;
		o.id = _gid;
		o.width = Int(_img, "width");
		o.height = Int(_img, "height");
		o.count = 1;
		return o;
	}

	/// <summary>
	/// A missing attribute gives 0.
	/// </summary>
	static int Int(XmlElement _e, string _attr) {
		return Mathf.RoundToInt(Float(_e, _attr));
	}

	static float Float(XmlElement _e, string _attr) {
		float v;
		float.TryParse(_e.GetAttribute(_attr), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
		return v;
	}
}
