// Stand-in of Unity's built-in components and assets (renderers, text mesh, sprites, textures, camera, audio,
// particles, colliders, canvas): they hold their state; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material m_material;
		public Material material { get => m_material ?? (m_material = new Material()); set => m_material = value; }
		/// <summary>
		/// Centred at the origin and sized by scale alone, while Unity's bounds are the world-space
		/// box around what the renderer draws.
		/// </summary>
		public Bounds bounds => new Bounds { size = transform.lossyScale };
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
		internal override void OnAdded() { if (GetComponent<MeshRenderer>() == null) gameObject.AddComponent<MeshRenderer>(); }
	}

	public class Texture : Object { public int width, height; }
	public enum TextureFormat { ARGB32, RGBA32 }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		// Reads the size from a PNG's header.
		public bool LoadImage(byte[] data)
		{
			// Reads only a PNG header, decoding no pixels; JPEG data, which Unity also loads,
			// gives false here.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) };
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
		// Blank art: a 100x100 sprite on a blank texture.
		internal static Sprite Blank(string name) => Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
		internal Sprite Named(string n) { name = n; return this; }
	}

	public class Material : Object { public Vector2 mainTextureOffset; public Color color = Color.white; }

	public class Font : Object
	{
		public int fontSize = 14;
		/// <summary>
		/// Always returns true with an advance of two thirds of the size, while Unity returns false
		/// for characters not yet in the font texture.
		/// </summary>
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { info = new CharacterInfo { advance = Math.Max(size, 1) * 2 / 3 }; return true; }
	}
	public struct CharacterInfo { public int advance; }

	public class Camera : Behaviour
	{
		public float orthographicSize = 3.84f;
		public bool orthographic = true;
		public float aspect => (float)Screen.width / Screen.height;
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		public Vector3 ViewportToWorldPoint(Vector3 v)
			=> transform.position + new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z);
	}

	public class AudioClip : Object { public float length = 1f; }
	public class AudioListener : Behaviour { }
	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;
		public AudioClip clip;
		/// <summary>
		/// Stays true after a non-looping clip's length has passed, whereas Unity turns it false.
		/// </summary>
		public bool isPlaying { get; private set; }
		bool paused;
		public void Play() { isPlaying = true; paused = false; }
		/// <summary>
		/// The delay is ignored here, while Unity starts the clip after it.
		/// </summary>
		public void PlayDelayed(float delay) => Play();
		public void Stop() { isPlaying = false; paused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
		public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
	}

	public class ParticleSystem : Component
	{
		float duration = 1f; Color startColor = Color.white; float velocityY;
		public bool isPlaying { get; private set; } = true;
		public MainModule main => new MainModule { ps = this };
		public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule { ps = this };
		internal override void OnAdded() { if (GetComponent<ParticleSystemRenderer>() == null) gameObject.AddComponent<ParticleSystemRenderer>(); }
		public void Play(bool withChildren = true) => isPlaying = true;
		public void Stop(bool withChildren = true) => isPlaying = false;
		/// <summary>
		/// Always 0 here, while Unity returns the number of live particles it copied.
		/// </summary>
		public int GetParticles(Particle[] particles) => 0;
		public void SetParticles(Particle[] particles, int size) { }

		public struct MainModule
		{
			internal ParticleSystem ps;
			public float duration { get => ps.duration; set => ps.duration = value; }
			public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value.color; }
			public int maxParticles => 100;
		}
		public struct VelocityOverLifetimeModule
		{
			internal ParticleSystem ps;
			public MinMaxCurve y { get => ps.velocityY; set => ps.velocityY = value.constant; }
		}
		public struct MinMaxGradient { public Color color; public static implicit operator MinMaxGradient(Color c) => new MinMaxGradient { color = c }; }
		public struct MinMaxCurve { public float constant; public static implicit operator MinMaxCurve(float f) => new MinMaxCurve { constant = f }; }
		public struct Particle { public Color32 startColor; }
	}

	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); }
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

	public class Canvas : Behaviour
	{
		internal static List<Canvas> all = new List<Canvas>();
		public int sortingOrder;
		internal override void Awoken() { if (!all.Contains(this)) all.Add(this); }
		// A window is open while any canvas of a loaded scene is active.
		internal static bool AnyOpen() { all.RemoveAll(c => !c); return all.Any(c => c.isActiveAndEnabled); }
	}
	public class CanvasGroup : Behaviour { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true; }
}
