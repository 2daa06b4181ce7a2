// Stand-in of Unity's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// Hierarchy, active state, lifecycle messages, deep-copying Instantiate, Destroy, SendMessage, Invoke, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }

	public static class Debug
	{
		public static int ErrorCount;
		public static void Log(object m) => Console.Error.WriteLine(m);
		public static void LogError(object m) { ErrorCount++; Console.Error.WriteLine("error: " + m); }
		public static void LogException(Exception e) { ErrorCount++; Console.Error.WriteLine("exception: " + e); }
	}

	public class Object
	{
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		string m_name = "";
		public virtual string name { get => m_name; set => m_name = value; }
		public int GetInstanceID() => id;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name;

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null);
		/// <summary>
		/// The rotation argument is ignored in this stub, so the clone keeps the original's
		/// rotation. Unity sets the clone's rotation to the given one.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position);
		public static Object Instantiate(Object original) => Clone(original, null, null);

		static Object Clone(Object original, Transform parent, Vector3? position)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) throw new ArgumentException("Instantiate: not a GameObject or Component: " + original);
			var map = new Dictionary<Object, Object>();
			GameObject copy = Runtime.CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, false);
			else Runtime.AddRoot(copy, SceneManager.active);
			if (position.HasValue) copy.transform.position = position.Value;
			Runtime.Activate(copy);
			return map[original];
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj == null) return;
			if (t > 0f) Runtime.destroyLater.Add((Time.time + t, obj));
			else Runtime.destroyNow.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			Transform root = go.transform.root;
			Runtime.AddRoot(root.gameObject, SceneManager.dontDestroy);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf_ = true;
		internal SceneData sceneData; // for roots
		internal bool prefab;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			prefab = Runtime.buildingPrefab;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			if (!Runtime.building) Runtime.AddRoot(this, SceneManager.active);
			else if (!prefab) Runtime.AddRoot(this, Runtime.buildScene);
			foreach (var t in components) if (t != typeof(RectTransform)) AddComponent(t);
		}
		internal GameObject(Transform t) { transform = t; Attach(t); }

		internal void Attach(Component c) { c.go = this; components.Add(c); }

		public GameObject gameObject => this;
		public bool activeSelf => activeSelf_;
		public bool activeInHierarchy => !destroyed && activeSelf_ && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Scene scene { get { var r = transform.root.gameObject; return new Scene(r.sceneData); } }
		public int layer { get; set; }

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			activeSelf_ = value;
			// In this stub, activating only sends Awake to behaviours not yet awoken, and
			// deactivating sends nothing. Unity also sends OnEnable on activation and OnDisable on
			// deactivation.
			if (value) Runtime.Activate(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			Runtime.InitSerialized(c);
			Attach(c);
			c.OnAdded();
			if (!Runtime.building && activeInHierarchy) Runtime.Activate(this);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
		public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) { foreach (var c in Walk(includeInactive)) if (c is T t) return t; return default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Walk(includeInactive).OfType<T>().ToArray();
		public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(Walk(includeInactive).OfType<T>()); }

		// Depth first, this object first; inactive objects only when asked.
		internal IEnumerable<Component> Walk(bool includeInactive)
		{
			if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
			foreach (var c in components.ToArray()) if (!c.destroyed) yield return c;
			foreach (var ch in transform.children.ToArray())
				foreach (var c in ch.gameObject.Walk(includeInactive)) yield return c;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null);
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
				if (!mb.destroyed && Runtime.Call(mb, methodName, value, true)) found = true;
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string name)
		{
			foreach (var root in Runtime.AllRoots())
				foreach (var t in root.Walk(false).OfType<Transform>())
					if (t.name == name) return t.gameObject;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		/// <summary>
		/// Here the tag is kept on each component separately and defaults to "Untagged". In Unity a
		/// component's tag is its GameObject's tag, shared by all its components.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		internal virtual void OnAdded() { }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void GetComponentsInChildren<T>(List<T> result) => go.GetComponentsInChildren(result);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go.GetComponentsInChildren(includeInactive, result);
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parent_;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent { get => parent_; set => SetParent(value, true); }
		public Transform root => parent_ == null ? this : parent_.root;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale; float rot = eulerAngles.z;
			if (parent_ != null) parent_.children.Remove(this);
			else Runtime.RemoveRoot(gameObject);
			parent_ = p;
			if (p != null) p.children.Add(this);
			else if (!gameObject.prefab) Runtime.AddRoot(gameObject, SceneManager.active);
			if (worldPositionStays)
			{
				position = pos;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				localEulerAngles = new Vector3(0, 0, rot - (p == null ? 0 : p.eulerAngles.z));
			}
		}
		static float Div(float a, float b) => b == 0 ? a : a / b;

		public Vector3 lossyScale => parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);
		public Vector3 eulerAngles
		{
			get => new Vector3(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z + (parent_ == null ? 0 : parent_.eulerAngles.z));
			set => localEulerAngles = new Vector3(value.x, value.y, value.z - (parent_ == null ? 0 : parent_.eulerAngles.z));
		}
		public Vector3 position
		{
			get => parent_ == null ? localPosition : parent_.TransformPoint(localPosition);
			set => localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value);
		}
		/// <summary>
		/// Only the z angle in degrees is carried, in the z field. So this is not a unit quaternion
		/// as in Unity, and rotation about x and y is lost.
		/// </summary>
		public Quaternion rotation { get => new Quaternion { z = eulerAngles.z }; set => eulerAngles = new Vector3(0, 0, value.z); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = Vector3.Scale(lossyScale, p);
			float a = eulerAngles.z * MathF.PI / 180f, c = MathF.Cos(a), n = MathF.Sin(a);
			return position + new Vector3(s.x * c - s.y * n, s.x * n + s.y * c, s.z);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = p - position, s = lossyScale;
			float a = -eulerAngles.z * MathF.PI / 180f, c = MathF.Cos(a), n = MathF.Sin(a);
			return new Vector3(Div(d.x * c - d.y * n, s.x), Div(d.x * n + d.y * c, s.y), Div(d.z, s.z));
		}
	}

	public class RectTransform : Transform
	{
		public Rect rect = new Rect(0, 0, 300, 100);
		/// <summary>
		/// Here sizeDelta is the rect's width and height whatever the anchors. In Unity it is the
		/// size relative to the anchors, and it equals the rect size only when the anchors meet.
		/// </summary>
		public Vector2 sizeDelta { get => new Vector2(rect.width, rect.height); set { rect.width = value.x; rect.height = value.y; } }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		/// <summary>
		/// Changing enabled only calls OnEnabledChanged, which does nothing unless overridden.
		/// Unity also sends OnEnable or OnDisable to a MonoBehaviour.
		/// </summary>
		public bool enabled { get => m_enabled; set { if (m_enabled != value) { m_enabled = value; OnEnabledChanged(); } } }
		public bool isActiveAndEnabled => m_enabled && go != null && go.activeInHierarchy;
		internal virtual void OnEnabledChanged() { }
		internal virtual void Awoken() { }
	}

	public class Coroutine
	{
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) => Debug.Log(message);

		public void Invoke(string methodName, float time) => Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = methodName, at = Time.time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });

		/// <summary>
		/// The stub starts the coroutine even on an inactive object. Unity refuses and logs an
		/// error in that case.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Runtime.coroutines.Add(co);
			Runtime.Step(co);
			return co;
		}
	}
}
