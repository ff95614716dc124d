// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): a plain in-memory scene
// that the scripts run on, with no renderer, physics or audio. Engine.Frame plays one frame and
// Engine.Scenes holds the host's loader of each scene index.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// False for null and for a destroyed object.
		public static implicit operator bool (Object obj) { return obj != null && !obj.destroyed; }

		// Takes the object and its children out of the scene at once.
		public static void Destroy (Object obj) {
			// Only GameObjects can be passed to Destroy in this stub, and any other object throws
			// on the cast. Unity also destroys components and assets. Unity holds the destruction
			// until the end of the frame, while this stub removes the object at once.
			GameObject go = (GameObject)obj;
			go.transform.parent = null;
			go.Remove ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// This stub only stores the flag. Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive (bool value) { activeSelf = value; }

		/// <summary>
		/// Unity calls Awake on an active object as soon as the component is added. Here Awake
		/// waits for the next Engine.Frame.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }

		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.objects.FirstOrDefault (o => o.tag == tag && o.activeInHierarchy);
		}

		// Calls the named method, private ones too, on each of the object's components.
		public void SendMessage (string methodName, object value) {
			foreach (Component component in components.ToArray ())
				Engine.Call (component, methodName, value);
		}

		internal void Remove () {
			destroyed = true;
			Engine.objects.Remove (this);
			foreach (Component component in components)
				component.destroyed = true;
			foreach (Transform child in transform.children)
				child.gameObject.Remove ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		// Calls the method after the given seconds of scaled time.
		public void Invoke (string methodName, float time) {
			Engine.invokes.Add ((this, methodName, Engine.time + time));
		}

		public static void print (object message) { Console.WriteLine (message); }
	}

	// Positions are world positions: children do not follow their parents.
	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
			}
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Transform GetChild (int index) { return children [index]; }

		public void LookAt (Transform target) { rotation = Quaternion.LookRotation (target.position - position); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

		public static float Distance (Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)Math.Sqrt (d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = Distance (current, target);
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}
	}

	// Euler angles are in degrees and turn z first, then x, then y.
	public struct Quaternion {
		N.Quaternion q;

		Quaternion (N.Quaternion q) { this.q = q; }

		public static Quaternion identity { get { return new Quaternion (N.Quaternion.Identity); } }

		public static Quaternion Euler (float x, float y, float z) {
			return new Quaternion (N.Quaternion.CreateFromYawPitchRoll (y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		public static Quaternion LookRotation (Vector3 forward) {
			double flat = Math.Sqrt (forward.x * forward.x + forward.z * forward.z);
			return new Quaternion (N.Quaternion.CreateFromYawPitchRoll ((float)Math.Atan2 (forward.x, forward.z), (float)-Math.Atan2 (forward.y, flat), 0));
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			return new Quaternion (N.Quaternion.Slerp (a.q, b.q, Mathf.Clamp01 (t)));
		}

		public static Vector3 operator * (Quaternion rotation, Vector3 point) {
			N.Vector3 v = N.Vector3.Transform (new N.Vector3 (point.x, point.y, point.z), rotation.q);
			return new Vector3 (v.X, v.Y, v.Z);
		}

		public Vector3 eulerAngles {
			get {
				float x = q.X, y = q.Y, z = q.Z, w = q.W;
				return new Vector3 (Degrees (Math.Asin (Math.Clamp (2 * (w * x - y * z), -1, 1))),
					Degrees (Math.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
					Degrees (Math.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
			}
		}

		// 0 to 360, as the engine gives them.
		static float Degrees (double radians) {
			float degrees = (float)(radians / Mathf.Deg2Rad);
			return degrees < 0 ? degrees + 360 : degrees;
		}
	}

	public static class Mathf {
		internal const float Deg2Rad = (float)(Math.PI / 180);

		internal static float Clamp01 (float t) { return Math.Clamp (t, 0f, 1f); }

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }

		// Eases along the shorter way round.
		public static float LerpAngle (float a, float b, float t) {
			float delta = ((b - a) % 360 + 360) % 360;
			if (delta > 180)
				delta -= 360;
			return a + delta * Clamp01 (t);
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue = 0) {
			int value;
			return ints.TryGetValue (key, out value) ? value : defaultValue;
		}

		/// <summary>
		/// Values are kept in memory only and are gone when the process ends, while Unity saves
		/// them to disk.
		/// </summary>
		public static void SetInt (string key, int value) { ints [key] = value; }

		public static void DeleteAll () { ints.Clear (); }
	}

	public static class Random {
		static System.Random random = new System.Random ();

		// The upper bound is left out.
		public static int Range (int min, int max) { return random.Next (min, max); }
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	public static class Application {
		public static int loadedLevel;

		// Destroys the scene's objects and loads the scene of that index through its loader.
		public static void LoadLevel (int index) {
			foreach (GameObject go in Engine.objects.ToArray ())
				if (go)
					Object.Destroy (go);
			Engine.invokes.Clear ();
			loadedLevel = index;
			Action load;
			if (Engine.Scenes.TryGetValue (index, out load))
				load ();
		}
	}

	public class Material : Object { }

	public class Rigidbody : Component {
		public bool isKinematic;
	}

	public class Collider : Component { }

	public class Collision { }

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour {
		/// <summary>
		/// Unity's isPlaying is read-only and Play starts a clip. Here the flag can be set freely,
		/// and Play only sets it.
		/// </summary>
		public bool isPlaying;

		public void Play () { isPlaying = true; }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value) { bools [name] = value; }

		public bool GetBool (string name) { return bools.TryGetValue (name, out bool value) && value; }
	}

	public class SerializeField : Attribute { }

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) { }
	}
}

namespace UnityEngine.SceneManagement {
	// The host's side of the engine: the scene's objects, the pending Invoke calls and the frame.
	public static class Engine {
		public static Dictionary<int, Action> Scenes = new Dictionary<int, Action> ();
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)> ();
		internal static double time;

		// Plays one frame: Awake, Start, Update, the Invoke calls fallen due, then LateUpdate, on
		// the objects active in the hierarchy when the frame begins.
		public static void Frame (float seconds) {
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			MonoBehaviour[] live = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components).OfType<MonoBehaviour> ().ToArray ();
			foreach (MonoBehaviour b in live.Where (b => !b.awoken)) {
				b.awoken = true;
				Call (b, "Awake");
			}
			foreach (MonoBehaviour b in live.Where (b => b && b.enabled && !b.started)) {
				b.started = true;
				Call (b, "Start");
			}
			foreach (MonoBehaviour b in live.Where (Runs))
				Call (b, "Update");
			foreach (var invoke in invokes.Where (i => i.due <= time).OrderBy (i => i.due).ToArray ()) {
				invokes.Remove (invoke);
				if (invoke.owner)
					Call (invoke.owner, invoke.method);
			}
			foreach (MonoBehaviour b in live.Where (Runs))
				Call (b, "LateUpdate");
		}

		static bool Runs (MonoBehaviour b) { return b && b.enabled && b.started && b.gameObject.activeInHierarchy; }

		internal static void Call (Component component, string method, object value = null) {
			MethodInfo m = component.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (component, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new[] { value }, null);
		}
	}
}
