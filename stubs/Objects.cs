// Stand-in for the Unity engine API (not the engine): objects, components and the transform
// hierarchy that the game's scripts call. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }

		internal virtual bool alive { get { return true; } }

		static bool missing(Object o) { return ReferenceEquals(o, null) || !o.alive; }

		// A destroyed object counts as null.
		public static implicit operator bool(Object o) { return !missing(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (missing(a) || missing(b))
				return missing(a) && missing(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object && this == (Object)other; }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>Clones the object with its children into the scene; the clone is awake when
		/// this returns. Given a component, returns the clone's component of the same type.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (missing(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject clone = Engine.Instantiate(source, position, rotation);
			return original is Component ? clone.GetComponent(original.GetType()) : clone;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0); }

		/// <summary>Destroys the game object at the end of the frame, or once t seconds have gone.</summary>
		public static void Destroy(Object obj, float t)
		{
			GameObject go = obj as GameObject;
			if (!missing(go))
				Engine.ScheduleDestroy(go, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (!missing(go))
				go.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, destroyed, kept;
		internal double destroyAt = double.NaN;

		/// <summary>Made while a level is built or a frame runs, it joins the scene; made otherwise
		/// it is a prefab, an original for Instantiate.</summary>
		public GameObject(string name) : this(name, Engine.building || Engine.running) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			if (inScene)
				Engine.scene.Add(this);
		}

		internal override bool alive { get { return !destroyed; } }

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		/// <summary>Adds a component; in the scene it wakes with the level, or at once during a frame.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (inScene && !ReferenceEquals(b, null))
			{
				if (Engine.building)
					Engine.sleeping.Add(b);
				else
					Engine.Awake(b);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		/// <summary>Calls the method of that name, with no parameter, on every script of the object.</summary>
		public void SendMessage(string methodName)
		{
			if (!Engine.Send(this, methodName, Type.EmptyTypes, null))
				Console.Error.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			return Engine.Live().FirstOrDefault(g => g.name == name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return Engine.Live().FirstOrDefault(g => g.tag == tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Live().Where(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		internal override bool alive { get { return !ReferenceEquals(gameObject, null) && gameObject.alive; } }

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
		public Animation animation { get { return gameObject.GetComponent<Animation>(); } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

		/// <summary>Copies what Instantiate carries over: the public fields that are not
		/// [NonSerialized], with arrays copied.</summary>
		internal virtual void CopyFrom(Component source)
		{
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if ((f.Attributes & FieldAttributes.NotSerialized) != 0)
					continue;
				object value = f.GetValue(source);
				f.SetValue(this, value is Array ? ((Array)value).Clone() : value);
			}
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}
	}

	/// <summary>Position and rotation, kept relative to the parent so a child follows it.</summary>
	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;

		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (!ReferenceEquals(parentTransform, null))
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (!ReferenceEquals(value, null))
					value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return ReferenceEquals(parentTransform, null) ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = ReferenceEquals(parentTransform, null) ? value : parentTransform.rotation.inverse * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return ReferenceEquals(parentTransform, null) ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = ReferenceEquals(parentTransform, null) ? value.unit : parentTransform.rotation.inverse * value.unit; }
		}

		/// <summary>The rotated z axis; setting it looks that way, and a zero vector changes nothing.</summary>
		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set
			{
				if (value.magnitude > 1e-6f)
					rotation = Quaternion.LookRotation(value);
			}
		}

		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
			rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;
		}

		/// <summary>Turns by angle degrees about the object's own axis.</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			rotation = rotation * Quaternion.AngleAxis(angle, axis);
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}

		public void LookAt(Transform target)
		{
			forward = target.position - position;
		}

		public IEnumerator GetEnumerator()
		{
			return children.Where(c => c.alive).ToList().GetEnumerator();
		}

		internal override void CopyFrom(Component source)
		{
			Transform t = (Transform)source;
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}
	}

	/// <summary>A trigger: touches another when their horizontal distance is below the sum of the radii.</summary>
	public class Collider : Component
	{
		public float radius = 1;
	}

	public class Material
	{
		public Color color = new Color(1, 1, 1, 1);
		internal readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public float GetFloat(string propertyName) { object v; return properties.TryGetValue(propertyName, out v) ? (float)v : 0; }

		internal Material Copy()
		{
			Material m = new Material();
			m.color = color;
			foreach (KeyValuePair<string, object> p in properties)
				m.properties[p.Key] = p.Value;
			return m;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };

		public Material material { get { return materials[0]; } }
		public Material sharedMaterial { get { return materials[0]; } }

		internal override void CopyFrom(Component source)
		{
			Renderer r = (Renderer)source;
			enabled = r.enabled;
			materials = r.materials.Select(m => m.Copy()).ToArray();
		}
	}

	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationState
	{
		public int layer;
		public AnimationBlendMode blendMode;
	}

	/// <summary>Keeps its clips by name and the name of the one last played or crossfaded.</summary>
	public class Animation : Component
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				return states.TryGetValue(name, out s) ? s : null;
			}
		}

		public void AddClip(string name) { states[name] = new AnimationState(); }

		public void Play(string animation)
		{
			if (states.ContainsKey(animation))
				playing = animation;
		}

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		internal override void CopyFrom(Component source)
		{
			foreach (KeyValuePair<string, AnimationState> s in ((Animation)source).states)
				states[s.Key] = new AnimationState { layer = s.Value.layer, blendMode = s.Value.blendMode };
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) { }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	/// <summary>Looks straight down on the ground plane y = 0.</summary>
	public class Camera : Component
	{
		/// <summary>The camera of the object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		/// <summary>A ray straight down from above the world point under the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + position.x - Screen.width / 2f, p.y, p.z + position.y - Screen.height / 2f), new Vector3(0, -1, 0));
		}
	}

	public static class Physics
	{
		/// <summary>Hits the ground plane y = 0, the only thing there is to hit.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			if (ray.direction.y >= 0 || ray.origin.y < 0)
				return false;
			float distance = ray.origin.y / -ray.direction.y;
			if (distance > maxDistance)
				return false;
			hitInfo.point = ray.origin + ray.direction * distance;
			return true;
		}
	}
}
