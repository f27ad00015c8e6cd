// Plain stand-in for the Unity engine: the engine's own part, which the host (example, tests) drives: the scene,
// the levels, one frame (Start, Update, 2D physics and triggers, OnGUI, destruction, level loading) and a text
// drawing of the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(GameObject obj, float due)> dying = new List<(GameObject, float)>();
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static string levelToLoad;
		internal static HashSet<string> keys = new HashSet<string>();
		internal static string click;

		// What OnGUI drew in the last frame.
		public static readonly List<string> Boxes = new List<string>();
		public static readonly List<string> Buttons = new List<string>();

		internal static IEnumerable<GameObject> Scene => objects.Where(o => o.Live);

		static List<T> SceneComponents<T>() => Scene.SelectMany(o => o.components).OfType<T>().ToList();

		public static void RegisterLevel(string name, Action loader) => levels[name] = loader;

		// Destroys every object, then runs the loader registered under that name.
		public static void LoadLevel(string name)
		{
			foreach (GameObject o in objects)
				o.destroyed = true;
			objects.Clear();
			dying.Clear();
			levels[name]();
		}

		public static void Frame(float seconds, IEnumerable<string> pressed = null, string clicked = null)
		{
			Time.time += seconds;
			keys = new HashSet<string>(pressed ?? Enumerable.Empty<string>());
			click = clicked;
			List<MonoBehaviour> behaviours = SceneComponents<MonoBehaviour>();
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
				Send(b, "Update");
			}
			foreach (Rigidbody2D body in SceneComponents<Rigidbody2D>())
				Move(body, seconds);
			Boxes.Clear();
			Buttons.Clear();
			foreach (MonoBehaviour b in behaviours)
				Send(b, "OnGUI");
			foreach ((GameObject obj, float due) d in dying.Where(d => d.due <= Time.time).ToList())
			{
				d.obj.destroyed = true;
				dying.Remove(d);
			}
			objects.RemoveAll(o => o.Gone);
			if (levelToLoad != null)
			{
				string name = levelToLoad;
				levelToLoad = null;
				LoadLevel(name);
			}
		}

		// Moves the body by its velocity; its behaviours hear of each collider that it newly stands on.
		static void Move(Rigidbody2D body, float seconds)
		{
			Transform t = body.transform;
			t.position = t.position + new Vector3(body.velocity.x * seconds, body.velocity.y * seconds, 0f);
			List<Collider2D> now = Scene.Where(o => o != body.gameObject).Select(o => o.GetComponent<Collider2D>())
				.Where(c => c != null && Math.Abs(c.transform.position.x - t.position.x) < 0.5f
					&& Math.Abs(c.transform.position.y - t.position.y) < 0.5f).ToList();
			foreach (Collider2D c in now.Except(body.touching))
				foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToList())
					Send(b, "OnTriggerEnter2D", c);
			body.touching = now;
		}

		internal static void Send(Component c, string message, params object[] args) =>
			c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);

		internal static GameObject Copy(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag };
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
			{
				Component clone = (Component) c.Clone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour m)
					m.started = false;
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform.children.ToList())
				Copy(child.gameObject, copy.transform);
			return copy;
		}

		// The screen as text, one character a world unit, rows from the top down: the first letter of the sprite
		// of the front-most enabled SpriteRenderer (lowest z, on a tie the later one), '.' where none;
		// then the boxes and the buttons that OnGUI drew.
		public static string Draw(int left, int bottom, int right, int top)
		{
			List<SpriteRenderer> shown = SceneComponents<SpriteRenderer>().FindAll(r => r.enabled && r.sprite != null);
			StringBuilder screen = new StringBuilder();
			for (int y = top; y >= bottom; y--)
			{
				for (int x = left; x <= right; x++)
				{
					SpriteRenderer front = null;
					foreach (SpriteRenderer r in shown)
					{
						Vector3 p = r.transform.position;
						if ((int) Math.Round(p.x) == x && (int) Math.Round(p.y) == y
							&& (front == null || p.z <= front.transform.position.z))
							front = r;
					}
					screen.Append(front == null ? '.' : front.sprite.name[0]);
				}
				screen.AppendLine();
			}
			foreach (string box in Boxes)
				screen.AppendLine(box);
			if (Buttons.Count > 0)
				screen.AppendLine("[" + string.Join("] [", Buttons) + "]");
			return screen.ToString();
		}
	}
}
