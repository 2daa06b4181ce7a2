// The host: plays Unity's part. Loads scene ScreenMain, runs frames, turns typed commands into clicks and keys,
// and after each command prints the texts that are shown (TextMesh and UI Text of active objects, by path).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Keeps one piece of state between commands: the UI object last hovered, so that the next hover
/// can send it a pointer exit.
/// </summary>
public class HostSession
{
	const int MaxFrames = 500; // a command settles within 10 s of game time
	GameObject uiHovered;
	public bool Quit => Runtime.QuitRequested;

	/// <summary>
	/// Settle runs the first frames so the opening screen has started before Main prints it.
	/// </summary>
	public HostSession(string dataPath = null)
	{
		if (dataPath != null) Application.persistentDataPath = dataPath;
		Scenes.Install();
		SceneManager.LoadScene("ScreenMain");
		Settle();
	}

	public static void Main()
	{
		var s = new HostSession();
		Console.WriteLine(s.Show());
		string line;
		while (!s.Quit && (line = Console.ReadLine()) != null) Console.WriteLine(s.Run(line));
	}

	/// <summary>
	/// The line splits into a command, a first word and the rest, which keeps its spaces, so "type
	/// Name hi there" enters "hi there". A command that throws is only logged, and frames still
	/// settle and texts still print; quit returns an empty string at once.
	/// </summary>
	public string Run(string line)
	{
		string[] w = line.Trim().Split(' ', 3);
		string cmd = w[0], name = w.Length > 1 ? w[1] : "", rest = w.Length > 2 ? w[2] : "";
		string note = null;
		try { note = Do(cmd, name, rest, line); }
		catch (Exception e) { Debug.LogException(e); }
		if (cmd == "quit") return "";
		Settle();
		return (note != null ? note + "\n" : "") + Show();
	}

	string Do(string cmd, string name, string rest, string line)
	{
		string note = null;
		switch (cmd)
		{
			case "click": note = Click(name); break;
			case "hover": note = Hover(name); break;
			case "type": note = With<InputField>(name, f => f.text = rest); break;
			case "toggle": note = With<Toggle>(name, t => t.isOn = !t.isOn); break;
			// An empty value slides to 0, and the invariant culture makes "0.5" parse the same in
			// any locale.
			case "slide": note = With<Slider>(name, s => Slide(s, float.Parse(rest == "" ? "0" : rest, CultureInfo.InvariantCulture))); break;
			// Each word after the command is read from the whole line as a key name, with case
			// ignored; an unknown name throws, and Run logs it.
			case "keys": Input.Press(line.Split(' ').Skip(1).Select(k => Enum.Parse<KeyCode>(k, true))); break;
			case "focus": Runtime.SetFocus(name != "off"); break;
			// Runs the given seconds divided by Runtime.FrameTime frames, truncated, so if
			// FrameTime were 0.02, "wait 1" would run 50 frames.
			case "wait": for (int i = 0, n = (int)(float.Parse(name, CultureInfo.InvariantCulture) / Runtime.FrameTime); i < n; i++) Runtime.Frame(); break;
			case "show": case "": break;
			case "quit": Application.Quit(); break;
			default: note = "unknown command: " + cmd; break;
		}
		return note;
	}

	public void Settle()
	{
		// Runs at least two frames, then more while Runtime.Busy holds, up to MaxFrames, and none
		// after a quit request.
		for (int i = 0; i < MaxFrames && (i < 2 || Runtime.Busy) && !Quit; i++) Runtime.Frame();
	}

	// The active object of that name (or path end) made last: the top window's one.
	public GameObject Find(string name) => Objects().Where(t => t.name == name || Path(t).EndsWith("/" + name)).OrderBy(t => t.gameObject.GetInstanceID()).Select(t => t.gameObject).LastOrDefault();

	static IEnumerable<Transform> Objects() => Runtime.AllRoots().SelectMany(r => r.GetComponentsInChildren<Transform>());

	/// <summary>
	/// Builds a root-first path such as "Canvas/Panel/Ok", which Find matches and Show prints as
	/// the label.
	/// </summary>
	static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

	/// <summary>
	/// Buttons and toggles respond only when Clickable, and other objects go through
	/// Runtime.ClickCollider. Flushed and ReleaseAll run whatever the outcome.
	/// </summary>
	string Click(string name)
	{
		var go = Find(name);
		string note = null;
		if (go == null) note = "no " + name;
		else if (go.GetComponent<Button>() is Button b) { if (b.Clickable) b.onClick.Invoke(); else note = name + " is not clickable"; }
		else if (go.GetComponent<Toggle>() is Toggle t) { if (t.Clickable) t.isOn = !t.isOn; else note = name + " is not clickable"; }
		else if (!Runtime.ClickCollider(go)) note = name + " is not clickable";
		Runtime.Flushed();
		Input.ReleaseAll();
		return note;
	}

	string Hover(string name)
	{
		var go = Find(name);
		if (go == null) return "no " + name;
		// UI objects get their pointer handlers called directly, after an exit is sent to the
		// previous UI hover; other objects go through Runtime.Hover.
		if (go.transform is RectTransform)
		{
			var d = new PointerEventData(EventSystem.current);
			if (uiHovered) foreach (var h in uiHovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(d);
			uiHovered = go;
			foreach (var h in go.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(d);
		}
		else Runtime.Hover(go);
		return null;
	}

	/// <summary>
	/// Returns a note and skips act when the object or its T component is missing or the control is
	/// not clickable.
	/// </summary>
	string With<T>(string name, Action<T> act) where T : Selectable
	{
		var c = Find(name)?.GetComponent<T>();
		if (c == null) return "no " + name;
		if (!c.Clickable) return name + " is not clickable";
		act(c);
		return null;
	}

	/// <summary>
	/// Sends pointer down, then sets the value, then sends pointer up, so handlers that wait for
	/// the release see the final value.
	/// </summary>
	static void Slide(Slider s, float v)
	{
		var d = new PointerEventData(EventSystem.current);
		foreach (var h in s.GetComponents<IPointerDownHandler>()) h.OnPointerDown(d);
		s.value = v;
		foreach (var h in s.GetComponents<IPointerUpHandler>()) h.OnPointerUp(d);
	}

	public string Show()
	{
		var sb = new StringBuilder();
		var shown = SceneManager.GetActiveScene(); // the screen on top; the one it left stays loaded behind it
		foreach (var t in Objects().Where(t => t.gameObject.scene == shown))
		{
			// A TextMesh counts only while its MeshRenderer is enabled, and a UI Text only while
			// it is enabled itself; empty texts are skipped and line breaks print as " / ".
			string text = t.GetComponent<TextMesh>() is TextMesh tm && t.GetComponent<MeshRenderer>() is MeshRenderer mr && mr.enabled ? tm.text
				: t.GetComponent<Text>() is Text ui && ui.enabled ? ui.text : null;
			if (!string.IsNullOrEmpty(text)) sb.Append(Path(t)).Append(": ").AppendLine(text.Replace("\n", " / "));
		}
		return sb.ToString();
	}
}
