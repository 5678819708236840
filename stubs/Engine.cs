// Stand-in for the Unity engine API (not the engine): the frame loop, levels, input, GUI record,
// PlayerPrefs and the other static services that the game's scripts call, and the few calls a
// host (example/) makes to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode { Escape, Space, R, F, Q, W, E, A, S, D, Alpha1, Alpha2, Alpha3, Mouse0, Mouse1 }

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>One call made to GUI during a frame: kind is texture, label or button.</summary>
	public struct GuiCall
	{
		public string kind, text;
		public Rect rect;
	}

	/// <summary>The host's side: register levels, load one, run frames, set the input, read the
	/// frame's GUI calls and the scene.</summary>
	public static class Engine
	{
		public const float step = 0.02f;

		static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<MonoBehaviour> sleeping = new List<MonoBehaviour>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static bool building, running, buttonUsed;
		internal static int requestedLevel = -1, loadedLevel = -1;
		internal static double time;
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldBefore = new HashSet<KeyCode>();

		/// <summary>Frames run since the reset.</summary>
		public static int frame { get; private set; }
		/// <summary>Set once the game has called Application.Quit.</summary>
		public static bool quit { get; internal set; }
		/// <summary>Application.persistentDataPath.</summary>
		public static string dataPath = "save";
		/// <summary>The mouse position on the screen, in pixels from the bottom left.</summary>
		public static Vector3 mouse;
		/// <summary>The GUI calls of the last frame, in order.</summary>
		public static readonly List<GuiCall> gui = new List<GuiCall>();

		/// <summary>Forgets the levels, the scene and every setting, as at the start of a run.</summary>
		public static void Reset()
		{
			levels.Clear();
			scene.Clear();
			sleeping.Clear();
			routines.Clear();
			touching.Clear();
			gui.Clear();
			held.Clear();
			heldBefore.Clear();
			building = running = buttonUsed = quit = false;
			requestedLevel = loadedLevel = -1;
			time = 0;
			frame = 0;
			mouse = new Vector3(0, 0, 0);
			Time.timeScale = 1;
			Screen.Reset();
			PlayerPrefs.Reset();
			QualitySettings.level = 0;
			AudioListener.volume = 1;
			Random.generator = new System.Random(0);
		}

		/// <summary>Registers the next level in build order, with the method that builds it.</summary>
		public static void AddLevel(string name, Action build)
		{
			levels.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>The keys and mouse buttons held in the frames that follow.</summary>
		public static void Hold(IEnumerable<KeyCode> keys)
		{
			held = new HashSet<KeyCode>(keys);
		}

		/// <summary>Loads a level at once: the objects not kept are destroyed, the level is built,
		/// then its scripts wake.</summary>
		public static void LoadLevel(int index)
		{
			foreach (GameObject go in scene.Where(g => ReferenceEquals(g.transform.parent, null) && !g.kept).ToList())
				Remove(go);
			scene.RemoveAll(g => g.destroyed);
			loadedLevel = index;
			building = true;
			try
			{
				levels[index].Value();
			}
			finally
			{
				building = false;
			}
			List<MonoBehaviour> waking = sleeping.ToList();
			sleeping.Clear();
			foreach (MonoBehaviour b in waking)
				Awake(b);
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			running = true;
			frame++;
			time += step * Time.timeScale;
			gui.Clear();
			buttonUsed = false;
			Start();
			if (Time.timeScale > 0)
			{
				Message("FixedUpdate");
				Triggers();
			}
			Start();
			Message("Update");
			foreach (Routine r in routines.ToList())
				if (r.owner.alive && r.frame < frame && time >= r.wake - 1e-6)
					Resume(r);
			routines.RemoveAll(r => r.done || !r.owner.alive);
			Message("OnGUI");
			List<GameObject> due;
			while ((due = scene.Where(g => !g.destroyed && time >= g.destroyAt - 1e-6).ToList()).Count > 0)
				foreach (GameObject go in due)
					Remove(go);
			scene.RemoveAll(g => g.destroyed);
			running = false;
			if (requestedLevel >= 0)
			{
				int index = requestedLevel;
				requestedLevel = -1;
				LoadLevel(index);
			}
			heldBefore = held;
		}

		/// <summary>The live objects of the scene that have no parent, in the order they were made.</summary>
		public static List<GameObject> Roots()
		{
			return Live().Where(g => ReferenceEquals(g.transform.parent, null)).ToList();
		}

		internal static IEnumerable<GameObject> Live()
		{
			return scene.Where(g => !g.destroyed).ToList();
		}

		internal static int LevelIndex(string name)
		{
			int index = levels.FindIndex(l => l.Key == name);
			if (index < 0)
				throw new ArgumentException("Level '" + name + "' couldn't be loaded because it is not registered");
			return index;
		}

		internal static string LevelName(int index)
		{
			if (index < 0 || index >= levels.Count)
				throw new ArgumentException("Level " + index + " couldn't be loaded because it is not registered");
			return levels[index].Key;
		}

		internal static bool GetKey(KeyCode key) { return held.Contains(key); }
		internal static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
		internal static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldBefore.Contains(key); }
		internal static bool anyKey { get { return held.Count > 0; } }

		internal static GameObject Instantiate(GameObject source, Vector3 position, Quaternion rotation)
		{
			List<MonoBehaviour> waking = new List<MonoBehaviour>();
			GameObject clone = Clone(source, source.name + "(Clone)", waking);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (MonoBehaviour b in waking)
				Awake(b);
			return clone;
		}

		static GameObject Clone(GameObject source, string name, List<MonoBehaviour> waking)
		{
			GameObject clone = new GameObject(name, true);
			clone.tag = source.tag;
			clone.transform.CopyFrom(source.transform);
			foreach (Component c in source.components.Skip(1))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = clone;
				copy.CopyFrom(c);
				clone.components.Add(copy);
				if (copy is MonoBehaviour)
					waking.Add((MonoBehaviour)copy);
			}
			foreach (Transform child in source.transform.children)
			{
				Transform childClone = Clone(child.gameObject, child.gameObject.name, waking).transform;
				Vector3 p = childClone.position;
				Quaternion r = childClone.rotation;
				childClone.parent = clone.transform;
				childClone.position = clone.transform.position + clone.transform.rotation * p;
				childClone.rotation = clone.transform.rotation * r;
			}
			return clone;
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awake || !b.alive)
				return;
			b.awake = true;
			Invoke(b, "Awake");
		}

		static void Start()
		{
			foreach (MonoBehaviour b in Behaviours().Where(b => b.awake && !b.started).ToList())
			{
				if (!b.alive)
					continue;
				b.started = true;
				Invoke(b, "Start");
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Message(string name)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.alive)
					Invoke(b, name);
		}

		static void Invoke(MonoBehaviour b, string name)
		{
			MethodInfo m = Method(b.GetType(), name, Type.EmptyTypes);
			if (m != null)
				Call(b, m, null);
		}

		internal static MethodInfo Method(Type type, string name, Type[] parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
				methods[key] = m;
			}
			return m;
		}

		/// <summary>Calls a script's method; one that returns IEnumerator starts as a coroutine. An
		/// exception is printed and the frame goes on.</summary>
		internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				IEnumerator routine = m.Invoke(b, args) as IEnumerator;
				if (routine != null)
					StartCoroutine(b, routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException, b.GetType().Name + "." + m.Name);
			}
		}

		static void Report(Exception e, string where)
		{
			Console.Error.WriteLine(e.GetType().Name + " in " + where + ": " + e.Message);
		}

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public double wake;
			public int frame;
			public bool done;
		}

		/// <summary>Runs the coroutine to its first yield at once.</summary>
		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			Resume(r);
			if (!r.done)
				routines.Add(r);
		}

		static void Resume(Routine r)
		{
			try
			{
				r.done = !r.body.MoveNext();
			}
			catch (Exception e)
			{
				string type = r.body.GetType().Name;
				int open = type.IndexOf('<'), close = type.IndexOf('>');
				Report(e, r.owner.GetType().Name + "." + (open >= 0 && close > open ? type.Substring(open + 1, close - open - 1) : type));
				r.done = true;
			}
			WaitForSeconds wait = r.done ? null : r.body.Current as WaitForSeconds;
			r.wake = time + (wait == null ? 0 : wait.seconds);
			r.frame = frame;
		}

		/// <summary>After a fixed step: colliders of different objects touch when their horizontal
		/// distance is below the sum of their radii.</summary>
		static void Triggers()
		{
			List<Collider> colliders = Live().SelectMany(g => g.components.OfType<Collider>()).ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (ReferenceEquals(a.gameObject, b.gameObject))
						continue;
					Vector3 pa = a.transform.position, pb = b.transform.position;
					float dx = pa.x - pb.x, dz = pa.z - pb.z, reach = a.radius + b.radius;
					if (dx * dx + dz * dz < reach * reach)
						now.Add(Tuple.Create(a, b));
				}
			foreach (Tuple<Collider, Collider> pair in now)
				Trigger(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (Tuple<Collider, Collider> pair in touching.Where(p => !now.Contains(p)).ToList())
				if (pair.Item1.alive && pair.Item2.alive)
					Trigger(pair, "OnTriggerExit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Trigger(Tuple<Collider, Collider> pair, string name)
		{
			Type[] parameter = { typeof(Collider) };
			Send(pair.Item1.gameObject, name, parameter, new object[] { pair.Item2 });
			Send(pair.Item2.gameObject, name, parameter, new object[] { pair.Item1 });
		}

		/// <summary>Calls the method on every live script of the object; false when none has it.</summary>
		internal static bool Send(GameObject go, string name, Type[] parameters, object[] args)
		{
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Method(b.GetType(), name, parameters);
				if (m != null && b.alive)
				{
					received = true;
					Call(b, m, args);
				}
			}
			return received;
		}

		internal static void ScheduleDestroy(GameObject go, float delay)
		{
			double at = time + delay;
			if (double.IsNaN(go.destroyAt) || at < go.destroyAt)
				go.destroyAt = at;
		}

		/// <summary>Destroys an object and its children, calling OnDestroy on their scripts.</summary>
		static void Remove(GameObject go)
		{
			if (go.destroyed)
				return;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (b.awake)
					Invoke(b, "OnDestroy");
			go.destroyed = true;
			foreach (Transform child in go.transform.children.ToList())
				Remove(child.gameObject);
			Transform parent = go.transform.parent;
			if (!ReferenceEquals(parent, null))
				parent.children.Remove(go.transform);
		}
	}

	public static class Input
	{
		public static bool anyKey { get { return Engine.anyKey; } }
		public static Vector3 mousePosition { get { return Engine.mouse; } }

		public static bool GetKey(KeyCode key) { return Engine.GetKey(key); }
		/// <summary>True in the frame the key becomes held.</summary>
		public static bool GetKeyDown(KeyCode key) { return Engine.GetKeyDown(key); }
		/// <summary>True in the frame the key is let go.</summary>
		public static bool GetKeyUp(KeyCode key) { return Engine.GetKeyUp(key); }
		public static bool GetMouseButtonUp(int button) { return Engine.GetKeyUp(KeyCode.Mouse0 + button); }
	}

	public static class Time
	{
		/// <summary>The fixed step, 0.02 s, times timeScale.</summary>
		public static float deltaTime { get { return Engine.step * timeScale; } }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool showCursor { get; set; }
		public static bool fullScreen { get; private set; }

		internal static void Reset()
		{
			width = 1024;
			height = 768;
			fullScreen = false;
			showCursor = true;
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		static Screen() { Reset(); }
	}

	/// <summary>Records every call for the host; a button is pressed in the frame a mouse button
	/// is let go over it, and only the first such button takes the release.</summary>
	public static class GUI
	{
		public static int depth;

		static void Record(string kind, string text, Rect rect)
		{
			Engine.gui.Add(new GuiCall { kind = kind, text = text, rect = rect });
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (!image)
				throw new ArgumentNullException("image");
			Record("texture", image.name, position);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }

		public static void Label(Rect position, string text) { Record("label", text, position); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("button", text, position);
			bool released = Engine.GetKeyUp(KeyCode.Mouse0) || Engine.GetKeyUp(KeyCode.Mouse1);
			if (!released || Engine.buttonUsed || !position.Contains(Engine.mouse.x, Screen.height - Engine.mouse.y))
				return false;
			Engine.buttonUsed = true;
			return true;
		}
	}

	/// <summary>Kept in PlayerPrefs.txt inside persistentDataPath: read when first used, written
	/// by Save and by Application.Quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Reset() { values = null; }

		static Dictionary<string, object> all
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							string[] part = line.Split('\t');
							if (part.Length == 3)
								values[part[1]] = part[0] == "int" ? (object)int.Parse(part[2], CultureInfo.InvariantCulture) : part[2];
						}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return all.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return all.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key)
		{
			object v;
			return all.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static void SetInt(string key, int value) { all[key] = value; }
		public static void SetString(string key, string value) { all[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(file, all.Select(p => (p.Value is int ? "int" : "string") + "\t" + p.Key + "\t" + p.Value));
		}
	}

	public static class Application
	{
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.LevelName(Engine.loadedLevel); } }
		public static string persistentDataPath { get { return Engine.dataPath; } }

		/// <summary>Loads the level at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.requestedLevel = Engine.LevelIndex(name); }

		public static void LoadLevel(int index)
		{
			Engine.LevelName(index);
			Engine.requestedLevel = index;
		}

		/// <summary>Saves PlayerPrefs and tells the host to stop.</summary>
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.quit = true;
		}
	}

	public static class Resources
	{
		public static void UnloadUnusedAssets() { }
	}

	public static class QualitySettings
	{
		internal static int level;

		public static int GetQualityLevel() { return level; }

		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }

		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
	}
}
