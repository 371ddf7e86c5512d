// A stand-in for the Unity engine, not Unity itself: only the UnityEngine members that the game's scripts
// call, and the engine's plainest part of running them (frames, tags, Instantiate/Destroy, a raycast
// against box colliders, the mouse, PlayerPrefs, level loading). The host builds each level's objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public void Set (float x, float y, float z) {
			this = new Vector3(x, y, z);
		}

		public static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return a + b * -1;
		}

		public static Vector3 operator * (Vector3 a, float f) {
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}

		public override string ToString () {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }

		public override string ToString () {
			return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
		}
	}

	/** Every engine object; a destroyed one equals null, as in Unity. */
	public class Object {
		public string name;
		internal bool destroyed;

		internal Object clone () {
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// Only a GameObject can be copied here, and any other Object throws an
		/// InvalidCastException, whereas Unity also clones components.
		/// </summary>
		public static Object Instantiate (Object original) {
			return ((GameObject)original).copy(null);
		}

		/// <summary>
		/// The rotation argument is ignored, unlike Unity, which applies it to the copy.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			return copy;
		}

		/// <summary>
		/// Only GameObjects can be destroyed here, whereas Unity also destroys a single component.
		/// </summary>
		public static void Destroy (Object obj) {
			Engine.destroying.Add((GameObject)obj);
		}

		public static T[] FindObjectsOfType<T> () where T : Component {
			return Engine.scene.SelectMany(go => go.components.OfType<T>()).ToArray();
		}

		public static bool operator == (Object a, Object b) {
			bool aNull = a is null || a.destroyed;
			bool bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return base.Equals(other);
		}

		public override int GetHashCode () {
			return base.GetHashCode();
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		// Unity calls Start, Update and FixedUpdate by name, private or not
		internal void call (string method) {
			MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(info != null) {
				info.Invoke(this, null);
			}
		}
	}

	public sealed class GameObject : Object {
		/// <summary>
		/// Any string is taken as a tag here, whereas Unity throws for a tag the project does not
		/// define.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			// The Transform is never added to components, so GetComponent<Transform>() gives null
			// here, unlike Unity.
			transform = new Transform();
			transform.gameObject = this;
			Engine.scene.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.scene.FirstOrDefault(go => go.tag == tag);
		}

		public static GameObject FindWithTag (string tag) {
			return FindGameObjectWithTag(tag);
		}

		// the object, its components and its children are gone
		internal void destroy () {
			destroyed = true;
			foreach(Component component in components) {
				component.destroyed = true;
			}
			foreach(Transform child in transform.children) {
				child.gameObject.destroy();
			}
		}

		// a copy with its children, tags, materials and components, which belong to the copy
		internal GameObject copy (Transform parent) {
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			copy.transform.parent = parent;
			foreach(Component component in components) {
				Component part = (Component)component.clone();
				part.gameObject = copy;
				copy.components.Add(part);
			}
			foreach(Transform child in transform.children) {
				child.gameObject.copy(copy.transform);
			}
			return copy;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				// Keeps localPosition and never leaves the old parent's children, whereas Unity
				// keeps the world position and moves the child.
				parentTransform = value;
				if(value != null) {
					value.children.Add(this);
				}
			}
		}

		// a child's position follows its parent's
		public Vector3 position {
			// Adds the parent's position only, ignoring its rotation and scale, which Unity
			// applies.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		// a turn of +a about y is clockwise seen from above
		public Vector3 forward {
			get {
				// Only the y angle counts, whereas Unity derives forward from the full rotation.
				double angle = eulerAngles.y * Math.PI / 180;
				return new Vector3((float)Math.Sin(angle), 0, (float)Math.Cos(angle));
			}
		}

		public Vector3 right {
			get { return new Vector3(forward.z, 0, -forward.x); }
		}

		public Transform Find (string name) {
			return children.FirstOrDefault(child => child.gameObject.name == name);
		}

		public void Rotate (float x, float y, float z) {
			// The angles just add up without wrapping, so turning -5 from 0 gives -5 here and 355
			// in Unity.
			eulerAngles += new Vector3(x, y, z);
		}
	}

	/** A parallel view: one screen unit is one world unit, (0, 0) the camera's position. */
	public class Camera : Component {
		public static Camera main {
			get {
				GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
				return camera == null ? null : camera.GetComponent<Camera>();
			}
		}

		public Ray ScreenPointToRay (Vector3 point) {
			return new Ray(transform.position + transform.right * point.x + new Vector3(0, point.y, 0), transform.forward);
		}

		// x and y on the screen, z the depth in front of the camera
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 relative = position - transform.position;
			// Gives world units relative to the camera, whereas Unity gives pixels measured from
			// the screen's lower-left corner.
			return new Vector3(Vector3.Dot(relative, transform.right), relative.y, Vector3.Dot(relative, transform.forward));
		}
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Collider collider;
	}

	public static class Physics {
		// hits the nearest enabled collider whose box (position ± localScale / 2) the ray crosses within range
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance) {
			hit = new RaycastHit();
			foreach(GameObject go in Engine.scene) {
				Collider collider = go.collider;
				if(collider == null || !collider.enabled) {
					continue;
				}
				Vector3 min = go.transform.position - go.transform.localScale * 0.5f;
				Vector3 max = go.transform.position + go.transform.localScale * 0.5f;
				float near = 0;
				float far = distance;
				if(slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)
				   && slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
				   && slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)) {
					distance = near;
					hit.collider = collider;
				}
			}
			return hit.collider != null;
		}

		private static bool slab (float origin, float direction, float min, float max, ref float near, ref float far) {
			if(Math.Abs(direction) < 1e-6f) {
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}

	/** The mouse as the host sets it for each frame. */
	public static class Input {
		public static Vector3 mousePosition;
		internal static bool held;
		internal static bool released;

		/// <summary>
		/// The button number is ignored, so every button reads as the one the host sets.
		/// </summary>
		public static bool GetMouseButton (int button) {
			return held;
		}

		public static bool GetMouseButtonUp (int button) {
			return released;
		}
	}

	public static class Time {
		public static float deltaTime = 1 / 60f;
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values live only in memory for the run, whereas Unity stores them on disk.
		/// </summary>
		private static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt (string key) {
			int value;
			return ints.TryGetValue(key, out value) ? value : 0;
		}

		public static void SetInt (string key, int value) {
			ints[key] = value;
		}

		public static void DeleteAll () {
			ints.Clear();
		}
	}

	public static class Application {
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel (int level) {
			Engine.pendingLevel = level;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}

	public class Material : Object {
		public Color color = Color.white;

		public Material (string name) {
			this.name = name;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		private Material shared;
		private bool instanced;

		// as in Unity, reading the material gives this renderer its own copy, so a colour set on it stays on it
		public Material material {
			get {
				if(!instanced) {
					shared = (Material)shared.clone();
					instanced = true;
				}
				return shared;
			}
			set {
				shared = value;
				instanced = false;
			}
		}
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class AudioClip : Object {
		public AudioClip (string name) {
			this.name = name;
		}
	}

	public class AudioSource : Component {
		public bool isPlaying;

		public void PlayOneShot (AudioClip clip) {
			Debug.Log("sound: " + clip.name);
		}

		public void Play () {
			// Stays true until Stop, whereas in Unity it also turns false when the clip ends.
			isPlaying = true;
			Debug.Log("sound: " + gameObject.name + " plays");
		}

		public void Stop () {
			isPlaying = false;
			Debug.Log("sound: " + gameObject.name + " stops");
		}
	}

	public class ParticleSystem : Component {
		public void Play () {
			Debug.Log("particles at " + transform.position);
		}
	}

	/** The engine's part: the host hands it each level's builder, then runs frames. */
	public static class Engine {
		public static Action<int> levels;
		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<GameObject> destroying = new List<GameObject>();
		internal static int pendingLevel;

		// replaces the whole scene with the level's objects
		public static void load (int level) {
			foreach(GameObject go in scene) {
				go.destroy();
			}
			scene.Clear();
			Application.loadedLevel = level;
			levels(level);
		}

		// takes an object and its children out of the scene: a prefab, only its copies take part
		public static void prefab (GameObject go) {
			scene.Remove(go);
			foreach(Transform child in go.transform.children) {
				prefab(child.gameObject);
			}
		}

		public static void frame (Vector3 mouse, bool held) {
			Input.released = Input.held && !held;
			Input.held = held;
			Input.mousePosition = mouse;

			List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().ToList();
			foreach(MonoBehaviour behaviour in behaviours) {
				if(!behaviour.started) {
					behaviour.started = true;
					behaviour.call("Start");
				}
			}
			foreach(MonoBehaviour behaviour in behaviours) {
				// FixedUpdate runs exactly once per frame, whereas Unity runs it per fixed time
				// step, which can be zero or several times in a frame.
				behaviour.call("FixedUpdate");
			}
			foreach(MonoBehaviour behaviour in behaviours) {
				behaviour.call("Update");
			}

			foreach(GameObject go in destroying) {
				prefab(go);
				go.destroy();
			}
			destroying.Clear();
			if(pendingLevel > 0) {
				int level = pendingLevel;
				pendingLevel = 0;
				load(level);
			}
		}
	}
}
