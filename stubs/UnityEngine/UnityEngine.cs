// Plain stand-in for the Unity engine (UnityEngine): only the members that the game's scripts, the example host
// and the tests call, behaving as Unity does. The frame loop and the text drawing of the screen are in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the UnityEngine types the game calls, keeping objects, components and GUI output in
	/// Engine's lists so frames can run and draw as text.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool Gone => destroyed;

		internal Object Clone() => (Object) MemberwiseClone();

		public static implicit operator bool(Object o) => o is not null && !o.Gone;

		/// <summary>
		/// Only a GameObject can be copied here, because the cast throws for any other Object,
		/// while Unity's Instantiate also copies a component or an asset.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			int before = Engine.objects.Count;
			GameObject copy = Engine.Copy((GameObject) original, null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in Engine.objects.Skip(before).SelectMany(o => o.components).ToList())
				Engine.Send(c, "Awake");
			return copy;
		}

		/// <summary>
		/// A Component passed here fails the cast and throws, while Unity's Destroy removes just
		/// that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) => Engine.dying.Add(((GameObject) obj, Time.time + t));
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		GameObject parent => transform.parent?.gameObject;
		internal override bool Gone => destroyed || parent != null && parent.Gone;
		internal bool Live => !destroyed && activeSelf && (parent == null || parent.Live);

		public AudioSource audio => GetComponent<AudioSource>();
		public Rigidbody2D rigidbody2D => GetComponent<Rigidbody2D>();

		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			if (Live)
				Engine.Send(c, "Awake");
			return c;
		}

		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public static GameObject Find(string name) => Engine.Scene.FirstOrDefault(o => o.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Scene.Where(o => o.tag == tag).ToArray();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public AudioSource audio => gameObject.audio;

		internal override bool Gone => gameObject.Gone;

		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;
		public Quaternion rotation;

		public Transform parent
		{
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}

		public Vector3 position
		{
			// The parent's position plus the local offset, ignoring rotation and scale, which
			// Unity applies to a child.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Rect
	{
		// Where a GUI element goes on the screen: the text drawing lists boxes and buttons instead.
		public Rect(float x, float y, float width, float height) { }
	}

	public class Sprite : Object { }
	public class Texture : Object { }
	public class AudioClip : Object { }
	public class GUISkin : Object { }
	public class Collider2D : Component { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public bool enabled = true;
	}

	public class Animator : Component
	{
		public float speed = 1f;
		Dictionary<string, int> integers = new Dictionary<string, int>();

		public int GetInteger(string name) => integers.GetValueOrDefault(name);
		// A new table on each change, so that a copy made by Instantiate never shares it.
		public void SetInteger(string name, int value) => integers = new Dictionary<string, int>(integers) { [name] = value };
	}

	public class AudioSource : Component
	{
		public AudioClip clip;

		public void Play() => Console.WriteLine("[sound] plays " + clip?.name);
		public void Stop() => Console.WriteLine("[sound] stops " + clip?.name);
		/// <summary>
		/// volumeScale is ignored here, while Unity plays the clip at that scaled volume.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) => Console.WriteLine("[sound] plays " + clip?.name);
	}

	public class Rigidbody2D : Component
	{
		internal Vector2 velocity;
		// Replaced, never changed in place, so that a copy made by Instantiate never shares it.
		internal List<Collider2D> touching = new List<Collider2D>();

		// Unity's default: force for one fixed step of 0.02 s on a mass of 1.
		public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x * 0.02f, velocity.y + force.y * 0.02f);
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; }

		public static void Box(Rect position, string text) => Engine.Boxes.Add(text);

		public static bool Button(Rect position, string text)
		{
			Engine.Buttons.Add(text);
			return !string.IsNullOrEmpty(Engine.click) && text.StartsWith(Engine.click);
		}

		public static bool Button(Rect position, GUIContent content) => Button(position, content.text);
	}

	public enum KeyCode { Pause = 19 }

	public static class Input
	{
		/// <summary>
		/// A key name that is not known gives false here, while Unity throws an ArgumentException.
		/// </summary>
		public static bool GetKeyDown(string name) => Engine.keys.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLowerInvariant());
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed) => generator = new System.Random(seed);
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Mathf
	{
		public static int Min(int a, int b) => Math.Min(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static int Abs(int value) => Math.Abs(value);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Application
	{
		public static void LoadLevel(string name) => Engine.levelToLoad = name;
	}
}
