// Stand-in for the Unity engine: the members that the game's scripts call, plus the few that the
// host (the example and the tests) needs to build a scene and run its frames. No renderer, no
// physics solver, no sound.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class HideInInspector : Attribute { }
	public enum KeyCode { Return }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public static Vector2 left { get { return new Vector2(-1, 0); } }
		public static Vector2 up { get { return new Vector2(0, 1); } }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	}

	public struct Quaternion { public static Quaternion identity { get { return new Quaternion(); } } }

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) { return random.Next(min, max); }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 in this stub; in Unity, deltaTime changes from frame to frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
		public static int NameToLayer(string name)
		{
			// An unknown name gets the next free number here, while Unity returns -1.
			if (!layers.ContainsKey(name)) layers[name] = layers.Count;
			return layers[name];
		}
	}

	/// <summary>The host sets the joystick names, the input settings, presses and axis values.</summary>
	public static class Input
	{
		public static string[] joystickNames = new string[0];
		public static readonly HashSet<string> settings = new HashSet<string>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly HashSet<string> pressed = new HashSet<string>();

		/// <summary>A key or button held down for the next frame only.</summary>
		public static void Press(string name) { pressed.Add(name); }
		public static string[] GetJoystickNames() { return joystickNames; }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString().ToLower()); }
		public static bool GetKeyDown(string name)
		{
			// Only an empty name throws here; Unity also throws for any name that is not a known
			// key.
			if (string.IsNullOrEmpty(name)) throw new ArgumentException("Input Key named: " + name + " is unknown");
			return pressed.Contains(name);
		}
		public static bool GetButtonDown(string name) { return pressed.Contains(Setting(name)); }
		public static float GetAxis(string name)
		{
			float value;
			return axes.TryGetValue(Setting(name), out value) ? value : 0;
		}
		static string Setting(string name)
		{
			if (!settings.Contains(name)) throw new ArgumentException("Input Button " + name + " is not setup.");
			return name;
		}
	}

	public class Object
	{
		public string name;

		public static void Destroy(Object obj) { if (obj != null) Engine.destroyed.Add(obj); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject prefab = (GameObject)original;
			// In this stub the copy is always active and gets no child objects; Unity gives an
			// inactive copy of an inactive original and copies its children.
			GameObject copy = new GameObject(prefab.name);
			copy.tag = prefab.tag;
			copy.layer = prefab.layer;
			copy.transform.localScale = prefab.transform.localScale;
			copy.transform.position = position;
			foreach (Component component in prefab.components.Skip(1))
				copy.components.Add(component.CopyTo(copy));
			return copy;
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted here; Unity throws when a tag not defined in the project is
		/// assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool CompareTag(string tag) { return this.tag == tag; }
		/// <summary>
		/// Only flips the flag; Unity runs Awake at once on first activation, but here it waits for
		/// the next Step.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>Calls the named method on each of this object's components that has it.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A message nobody handles is skipped silently here; by default, Unity logs an error
			// when there is no receiver.
			foreach (Component component in components.ToArray()) Engine.Send(component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, started;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal Component CopyTo(GameObject owner)
		{
			Component copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.invokes.Add(Tuple.Create(this, methodName, Engine.time + time)); }
	}

	/// <summary>A child's position is the parent's position plus localPosition scaled by the parent's localScale.</summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + Scale(localPosition, parent.localScale); }
			set { localPosition = parent == null ? value : Scale(value - parent.position, Inverse(parent.localScale)); }
		}

		static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static Vector3 Inverse(Vector3 a) { return new Vector3(1 / a.x, 1 / a.y, 1 / a.z); }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;

		public void AddForce(Vector2 force)
		{
			if (!isKinematic) velocity = velocity + force * (Time.fixedDeltaTime / mass);
		}
	}

	/// <summary>A box of the given size centred on the object.</summary>
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 size = new Vector2(1, 1);

		internal bool Hittable(int layerMask)
		{
			return enabled && gameObject.activeSelf && Engine.scene.Contains(gameObject) && (layerMask & (1 << gameObject.layer)) != 0;
		}
		internal Vector2 min { get { return new Vector2(transform.position.x - size.x / 2, transform.position.y - size.y / 2); } }
		internal Vector2 max { get { return new Vector2(transform.position.x + size.x / 2, transform.position.y + size.y / 2); } }
	}

	public class BoxCollider2D : Collider2D { }
	public class PolygonCollider2D : Collider2D { }

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		/// <summary>The nearest collider that the segment meets; one that holds the start comes first.</summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float nearest = float.MaxValue;
			foreach (Collider2D collider in Colliders(layerMask))
			{
				float enter = 0, exit = 1;
				if (Clip(start.x, end.x, collider.min.x, collider.max.x, ref enter, ref exit)
					&& Clip(start.y, end.y, collider.min.y, collider.max.y, ref enter, ref exit) && enter < nearest)
				{
					nearest = enter;
					hit.collider = collider;
				}
			}
			return hit;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return Colliders(layerMask).FirstOrDefault(c =>
			{
				float dx = Math.Max(c.min.x - point.x, Math.Max(0, point.x - c.max.x));
				float dy = Math.Max(c.min.y - point.y, Math.Max(0, point.y - c.max.y));
				return dx * dx + dy * dy <= radius * radius;
			});
		}

		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Engine.scene.ToArray().SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Hittable(layerMask));
		}

		// Narrows [enter, exit], the part of the segment inside the slab from low to high on one axis.
		static bool Clip(float from, float to, float low, float high, ref float enter, ref float exit)
		{
			float delta = to - from;
			if (delta == 0) return from >= low && from <= high && enter <= exit;
			float t1 = (low - from) / delta, t2 = (high - from) / delta;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}
	}

	public class SpriteRenderer : Behaviour { public bool flipX; }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0; }
	}

	public class AudioClip : Object { }
	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			// Prints the clip's name instead of playing it.
			Console.WriteLine("sound " + (clip == null ? "(none)" : clip.name));
		}
	}

	public static class Application
	{
		/// <summary>The host registers a builder for each level name.</summary>
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string loadedLevelName;
		internal static string pending;

		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name) { pending = name; }
	}

	/// <summary>The engine's part that the host drives: the scene, the frame step and touches.</summary>
	public static class Engine
	{
		public static readonly List<GameObject> scene = new List<GameObject>();
		public static float time;
		internal static readonly List<Object> destroyed = new List<Object>();
		internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();

		public static void Step()
		{
			Component[] components = scene.ToArray().SelectMany(g => g.components).ToArray();
			foreach (Component c in components)
				if (!c.awoken && Live(c)) { c.awoken = true; Send(c, "Awake", null); }
			foreach (Component c in components)
				if (!c.started && Live(c)) { c.started = true; Send(c, "Start", null); }
			foreach (Component c in components)
				if (c.started) Send(c, "FixedUpdate", null);
			time += Time.fixedDeltaTime;
			foreach (var due in invokes.Where(i => i.Item3 <= time + 0.001f).ToArray())
			{
				invokes.Remove(due);
				Send(due.Item1, due.Item2, null);
			}
			foreach (Component c in components)
				if (c.started) Send(c, "Update", null);
			Input.pressed.Clear();
			foreach (Object obj in destroyed.ToArray())
			{
				if (obj is Component) ((Component)obj).gameObject.components.Remove((Component)obj);
				else scene.RemoveAll(g => Under(g.transform, ((GameObject)obj).transform));
			}
			destroyed.Clear();
			if (Application.pending != null) Load();
		}

		/// <summary>Two objects meet: triggers get OnTriggerEnter2D, solid colliders OnCollisionEnter2D.</summary>
		public static void Touch(GameObject a, GameObject b)
		{
			Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
			bool trigger = ca.isTrigger || cb.isTrigger;
			a.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)cb : new Collision2D { gameObject = b });
			b.SendMessage(trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? (object)ca : new Collision2D { gameObject = a });
		}

		internal static void Send(Component component, string message, object value)
		{
			MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && Live(component))
				method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}

		static bool Live(Component c)
		{
			Behaviour behaviour = c as Behaviour;
			return c.gameObject.activeSelf && scene.Contains(c.gameObject) && c.gameObject.components.Contains(c) && (behaviour == null || behaviour.enabled);
		}

		static bool Under(Transform t, Transform root)
		{
			return t != null && (t == root || Under(t.parent, root));
		}

		static void Load()
		{
			Application.loadedLevelName = Application.pending;
			Application.pending = null;
			scene.Clear();
			invokes.Clear();
			Application.levels[Application.loadedLevelName]();
		}
	}
}
