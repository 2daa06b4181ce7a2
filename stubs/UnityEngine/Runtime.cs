// Stand-in of Unity's player loop and of its static services (scenes, resources, time, input, screen,
// application, cursor). The frame loop runs at a fixed step; the host and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Runtime
	{
		public const float FrameTime = 0.02f;
		internal static bool building, buildingPrefab;
		internal static SceneData buildScene;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Object> destroyNow = new List<Object>();
		internal static List<(float at, Object obj)> destroyLater = new List<(float, Object)>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }
		public static bool QuitRequested;
		public static GameObject Hovered;

		// Anything finite still pending: tweens, one-shot invokes, coroutines, scene loads, delayed destroys.
		public static bool Busy => LeanTween.Busy || invokes.Any(i => i.rate < 0 && i.owner) || coroutines.Any(c => !c.done && c.owner)
			|| SceneManager.ops.Count > 0 || destroyLater.Count > 0 || destroyNow.Count > 0;

		public static IEnumerable<GameObject> AllRoots()
		{
			foreach (var s in SceneManager.loaded.ToArray()) foreach (var r in s.roots.ToArray()) if (r) yield return r;
		}

		internal static void AddRoot(GameObject go, SceneData s)
		{
			RemoveRoot(go);
			if (go.transform.parent_ != null) { go.transform.parent_.children.Remove(go.transform); go.transform.parent_ = null; }
			go.sceneData = s;
			s?.roots.Add(go);
		}
		internal static void RemoveRoot(GameObject go) { go.sceneData?.roots.Remove(go); go.sceneData = null; }

		// Serialized fields start as Unity's serializer leaves them: arrays, lists and strings empty, not null.
		internal static void InitSerialized(Component c)
		{
			foreach (var f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				var t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] SerializedFields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var r)) return r;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(RectTransform)) continue;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Add(f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		// Instantiate: copy the hierarchy, then point references inside the copy at the copy's objects.
		internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			bool b = building, bp = buildingPrefab;
			building = true; buildingPrefab = false;
			var pairs = new List<(Component, Component)>();
			GameObject copy = CopyNode(src, null, map, pairs);
			building = b; buildingPrefab = bp;
			foreach (var (from, to) in pairs)
				foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
			return copy;
		}

		static GameObject CopyNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var t = (Transform)Activator.CreateInstance(src.transform.GetType(), true);
			var go = new GameObject(t) { name = src.name, activeSelf_ = src.activeSelf_, layer = src.layer };
			t.localPosition = src.transform.localPosition; t.localScale = src.transform.localScale; t.localEulerAngles = src.transform.localEulerAngles;
			if (t is RectTransform rt) rt.rect = ((RectTransform)src.transform).rect;
			if (parent != null) { t.parent_ = parent; parent.children.Add(t); }
			map[src] = go; map[src.transform] = t;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				if (c is Behaviour bc) ((Behaviour)n).enabled = bc.enabled;
				map[c] = n; pairs.Add((c, n));
			}
			foreach (var ch in src.transform.children) CopyNode(ch.gameObject, t, map, pairs);
			return go;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out var m) ? m : o;
				case string _: return v;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) nl.Add(Remap(e, map));
					return nl;
				case Events.UnityEventBase ev: return ev.CloneWith(o => (Object)Remap(o, map));
				case EventSystems.EventTrigger.Entry e: return new EventSystems.EventTrigger.Entry { eventID = e.eventID, callback = (EventSystems.EventTrigger.TriggerEvent)Remap(e.callback, map) };
				default: return v;
			}
		}

		// Awake for every behaviour of an object tree that is now active in the hierarchy.
		internal static void Activate(GameObject go)
		{
			if (building || go.transform.root.gameObject.prefab || !go.activeInHierarchy) return;
			foreach (var c in go.Walk(false).ToArray())
			{
				if (c is MonoBehaviour mb && !mb.awoken && mb.gameObject.activeInHierarchy)
				{
					mb.awoken = true;
					behaviours.Add(mb);
					Call(mb, "Awake");
				}
				else if (c is Behaviour b) b.Awoken();
			}
		}

		internal static void DestroyObject(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				var all = go.Walk(true).ToList();
				foreach (var mb in all.OfType<MonoBehaviour>()) if (mb.awoken) Call(mb, "OnDestroy");
				foreach (var c in all) { c.destroyed = true; c.gameObject.destroyed = true; }
				go.destroyed = true;
				if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
				else RemoveRoot(go);
				if (Hovered == go) Hovered = null;
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Flush()
		{
			while (destroyNow.Count > 0)
			{
				var l = destroyNow.ToList(); destroyNow.Clear();
				foreach (var o in l) DestroyObject(o);
			}
		}

		static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static MethodInfo[] FindMethods(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out var r)) return r;
			r = new MethodInfo[0];
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name).ToArray();
				if (ms.Length > 0) { r = ms; break; }
			}
			return methodCache[(type, name)] = r;
		}

		// Calls a message method of any access level; with an argument, a method without parameters is called without it.
		internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
		{
			var ms = FindMethods(mb.GetType(), name);
			var m = (withArg ? ms.FirstOrDefault(x => x.GetParameters().Length == 1) : null) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return false;
			try
			{
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg == null && ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : arg };
				var ret = m.Invoke(mb, args);
				if (ret is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; return; }
				var it = co.stack.Peek();
				bool more;
				try { more = it.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!more) { co.stack.Pop(); continue; }
				if (it.Current is IEnumerator sub) { co.stack.Push(sub); continue; }
				co.wait = it.Current;
				co.frame = Time.frameCount;
				if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			if (co.frame >= Time.frameCount) return false;
			switch (co.wait)
			{
				case WaitForSeconds _: return Time.time >= co.until - 1e-4f;
				case AsyncOperation op: return op.isDone;
				case Coroutine c: return c.done;
				// Any other yielded value, WaitForEndOfFrame and null included, resumes on a later
				// frame. In Unity, WaitForEndOfFrame resumes at the end of the same frame.
				default: return true;
			}
		}

		public static void Frame()
		{
			Time.unscaledDeltaTime = FrameTime;
			// The step is always FrameTime scaled by timeScale, so every frame advances time by
			// the same amount. In Unity, deltaTime is the measured length of the last frame.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			SceneManager.ProcessOps();
			for (int pass = 0; pass < 10; pass++)
			{
				var toStart = behaviours.Where(b => !b.started && !b.destroyed && b.isActiveAndEnabled).ToList();
				if (toStart.Count == 0) break;
				foreach (var b in toStart) if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			}
			behaviours.RemoveAll(b => b.destroyed);
			// Only Start and Update are sent in this loop. The stub sends no FixedUpdate or
			// LateUpdate, which Unity also sends each frame.
			foreach (var b in behaviours.ToArray()) if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, "Update");
			// Mouse messages come only from the host through Hover and ClickCollider, not from the
			// pointer hitting colliders as in Unity.
			if (Hovered && Hovered.activeInHierarchy && Hovered.GetComponent<Collider2D>() is Collider2D col && col.enabled) SendMouse(Hovered, "OnMouseOver");
			foreach (var i in invokes.ToArray())
			{
				if (!i.owner) { invokes.Remove(i); continue; }
				if (i.at > Time.time + 1e-4f) continue;
				if (i.rate < 0) invokes.Remove(i); else i.at += Math.Max(i.rate, FrameTime);
				Call(i.owner, i.method);
			}
			foreach (var co in coroutines.ToArray())
			{
				if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (Ready(co)) Step(co);
			}
			try { LeanTween.Tick(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
			foreach (var d in destroyLater.ToArray()) if (d.at <= Time.time) { destroyLater.Remove(d); destroyNow.Add(d.obj); }
			Flush();
			Input.down.Clear();
		}

		internal static void SendMouse(GameObject go, string message)
		{
			foreach (var mb in go.GetComponents<MonoBehaviour>()) if (!mb.destroyed) Call(mb, message);
			Flush();
		}

		// Input from the host: a press on a collider object.
		public static bool ClickCollider(GameObject go)
		{
			if (!IsMouseTarget(go)) return false;
			Hover(go);
			Input.mousePosition = ScreenPoint(go);
			SendMouse(go, "OnMouseDown");
			Frame();
			SendMouse(go, "OnMouseUp");
			SendMouse(go, "OnMouseUpAsButton");
			return true;
		}

		public static bool IsMouseTarget(GameObject go) => go && go.activeInHierarchy && go.GetComponents<Collider2D>().Any(c => c.enabled);

		public static void Hover(GameObject go)
		{
			if (Hovered == go) return;
			if (IsMouseTarget(Hovered)) SendMouse(Hovered, "OnMouseExit");
			Hovered = go;
			if (go != null) { Input.mousePosition = ScreenPoint(go); SendMouse(go, "OnMouseEnter"); }
		}

		static Vector3 ScreenPoint(GameObject go) => new Vector3(go.transform.position.x * 100f + Screen.width / 2f, go.transform.position.y * 100f + Screen.height / 2f);

		public static void SetFocus(bool focus)
		{
			Application.isFocused = focus;
			foreach (var b in behaviours.ToArray()) if (b.isActiveAndEnabled) Call(b, "OnApplicationFocus", focus, true);
			Flush();
		}

		public static void Flushed() => Flush();
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}

	public enum KeyCode { None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, A, B, C, D, E, F, P, Q, R, S, Z, KeypadPlus, KeypadMinus, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt, LeftArrow, RightArrow, UpArrow, DownArrow }

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		/// <summary>
		/// The mouse starts at a fixed point and moves only when code here or the host sets it.
		/// Unity reads it from the device.
		/// </summary>
		public static Vector3 mousePosition = new Vector3(683, 384);
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static void Press(IEnumerable<KeyCode> keys) { foreach (var k in keys) { held.Add(k); down.Add(k); } }
		public static void ReleaseAll() => held.Clear();
	}

	public struct Resolution { public int width, height; }

	public static class Screen
	{
		public static int width = 1366, height = 768;
		public static bool fullScreen = true;
		/// <summary>
		/// This is a fixed value in this stub. Unity reports the display's current mode.
		/// </summary>
		public static Resolution currentResolution => new Resolution { width = 1920, height = 1080 };
		public static void SetResolution(int w, int h, bool fs) { width = w; height = h; fullScreen = fs; }
	}

	public static class Application
	{
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		// Where saves go; the environment variable MOSAIC_DATA_PATH moves it (tests use a fresh folder each).
		public static string persistentDataPath = Environment.GetEnvironmentVariable("MOSAIC_DATA_PATH")
			?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "mosaic");
		public static bool isFocused = true;
		/// <summary>
		/// Only a flag is set for the host to read. Unity ends the running player.
		/// </summary>
		public static void Quit() => Runtime.QuitRequested = true;
	}

	public enum CursorMode { Auto, ForceSoftware }
	public static class Cursor
	{
		public static bool visible = true;
		public static Texture2D current;
		/// <summary>
		/// The hotspot and mode are ignored and only the texture is kept. Unity uses both.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) => current = texture;
	}

	public static class Resources
	{
		static Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, int> counts = new Dictionary<string, int>();
		static Dictionary<string, string[]> names = new Dictionary<string, string[]>();
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// Filled by the scene stand-in: prefabs by path, and how many blank sprites a sheet holds.
		public static void AddPrefab(string path, Func<GameObject> build) => builders[path] = build;
		public static void AddSheet(string path, int count) => counts[path] = count;
		public static void AddSheet(string path, string[] spriteNames) => names[path] = spriteNames;

		static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out var p)) return p;
			if (!builders.TryGetValue(path, out var b)) return null;
			bool bl = Runtime.building, bp = Runtime.buildingPrefab;
			Runtime.building = Runtime.buildingPrefab = true;
			try { p = b(); } finally { Runtime.building = bl; Runtime.buildingPrefab = bp; }
			return prefabs[path] = p;
		}

		public static Object Load(string path) => Prefab(path);
		public static T Load<T>(string path) where T : Object
		{
			var p = Prefab(path);
			if (p != null) return typeof(T) == typeof(GameObject) ? p as T : p.GetComponent<T>();
			if (!assets.TryGetValue(typeof(T).Name + path, out var a))
			{
				// A missing asset of these types gives a new blank one, cached by type and path.
				// Unity's Resources.Load returns null for a path that holds nothing.
				if (typeof(T) == typeof(Sprite)) a = Sprite.Blank(path);
				else if (typeof(T) == typeof(Texture2D)) a = new Texture2D(32, 32) { name = path };
				else if (typeof(T) == typeof(AudioClip)) a = new AudioClip { name = path };
				else return null;
				assets[typeof(T).Name + path] = a;
			}
			return (T)a;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			// Only sprites are produced; any other type gives an empty array whatever the path.
			if (typeof(T) != typeof(Sprite)) return new T[0];
			string[] n = names.TryGetValue(path, out var l) ? l : Enumerable.Range(0, counts.TryGetValue(path, out var c) ? c : 0).Select(i => path + "_" + i).ToArray();
			return n.Select(x => (T)(Object)Load<Sprite>(path + "/" + x).Named(x)).ToArray();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public class SceneData { public string name; public List<GameObject> roots = new List<GameObject>(); }

	public struct Scene
	{
		internal SceneData d;
		internal Scene(SceneData d) { this.d = d; }
		public string name => d?.name;
		public bool isLoaded => d != null && SceneManager.loaded.Contains(d);
		public void GetRootGameObjects(List<GameObject> list) { list.Clear(); if (d != null) list.AddRange(d.roots.Where(r => r)); }
		public GameObject[] GetRootGameObjects() => d == null ? new GameObject[0] : d.roots.Where(r => r).ToArray();
		public static bool operator ==(Scene a, Scene b) => a.d == b.d;
		public static bool operator !=(Scene a, Scene b) => a.d != b.d;
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		internal static List<SceneData> loaded = new List<SceneData>();
		internal static SceneData active, dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
		internal static List<(AsyncOperation op, Action act)> ops = new List<(AsyncOperation, Action)>();
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();

		// Filled by the scene stand-in: code that builds each scene's objects.
		public static void AddBuilder(string name, Action build) => builders[name] = build;

		public static Scene GetActiveScene() => new Scene(active);
		public static bool SetActiveScene(Scene s) { if (!s.isLoaded) return false; active = s.d; return true; }
		public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name));

		public static void LoadScene(string name)
		{
			// Unloading and loading happen at once inside this call here. Unity's LoadScene
			// finishes the load during the next frame.
			foreach (var s in loaded.ToArray()) if (s != dontDestroy) Unload(s);
			Load(name);
		}

		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			ops.Add((op, () => { if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) if (s != dontDestroy) Unload(s); Load(name); }));
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string name) => UnloadSceneAsync(GetSceneByName(name));
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			var op = new AsyncOperation();
			ops.Add((op, () => { if (scene.d != null) Unload(scene.d); }));
			return op;
		}

		internal static void ProcessOps()
		{
			var l = ops.ToList(); ops.Clear();
			// Queued loads and unloads run whole at the start of the next Frame. So progress reads
			// 0 until then and 1 after, with none of the steps between that Unity reports.
			foreach (var (op, act) in l) { act(); op.isDone = true; }
		}

		static void Load(string name)
		{
			if (!builders.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			if (!loaded.Contains(dontDestroy)) loaded.Add(dontDestroy);
			var sd = new SceneData { name = name };
			loaded.Add(sd);
			Runtime.building = true; Runtime.buildScene = sd;
			try { build(); } finally { Runtime.building = false; Runtime.buildScene = null; }
			if (active == null) active = sd;
			foreach (var r in sd.roots.ToArray()) Runtime.Activate(r);
		}

		static void Unload(SceneData s)
		{
			if (!loaded.Contains(s)) return;
			foreach (var r in s.roots.ToArray()) Runtime.DestroyObject(r);
			loaded.Remove(s);
			if (active == s) active = loaded.LastOrDefault(x => x != dontDestroy);
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } public float progress => isDone ? 1f : 0f; }
}
