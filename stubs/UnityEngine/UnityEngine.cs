/*
 * Stand-in for the Unity engine, a host that is not rebuilt here: only the members the game's
 * scripts call, doing just enough for them to run. Engine.Step makes one frame in the engine's
 * stead. Nothing is rendered; a ReflectionProbe counts its renders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return this == other as Object;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones a GameObject with copies of its components.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			// Only a GameObject can be cloned here, and each component is a shallow memberwise
			// copy; Unity's Instantiate accepts any Object.
			GameObject source = original as GameObject;
			GameObject copy = new GameObject(source.name);
			copy.components.Clear();
			foreach (Component component in source.components) {
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour behaviour) {
					behaviour.started = false;
				}
				copy.components.Add(clone);
			}
			return copy as T;
		}

		/// <summary>
		/// Destruction is immediate here, and the object leaves GameObject.all at once, whereas
		/// Unity delays destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is GameObject gameObject) {
				GameObject.all.Remove(gameObject);
				foreach (Component component in gameObject.components) {
					component.destroyed = true;
				}
			}
			obj.destroyed = true;
		}

		/// <summary>
		/// Inactive objects are searched here too, unlike Unity, whose FindObjectOfType skips
		/// inactive objects.
		/// </summary>
		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject gameObject in GameObject.all) {
				T found = gameObject.GetComponent<T>();
				if (found != null) {
					return found;
				}
			}
			return null;
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public bool activeSelf = true;

		public GameObject(string name = "GameObject") {
			this.name = name;
			all.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform {
			get { return GetComponent<Transform>(); }
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component component in components) {
				if (component is T found) {
					return found;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Only the flag is set here; Unity also calls OnEnable or OnDisable on the object's
		/// scripts.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 forward = new Vector3(0, 0, 1);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add((this, methodName, Time.time + time));
		}

		internal void Call(string methodName) {
			GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}
	}

	public class ScriptableObject : Object {
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;
	}

	public class Collider : Component {
		public bool isTrigger;
	}

	public class ReflectionProbe : Behaviour {
		public float farClipPlane = 1000;
		public bool hdr = true;
		public float intensity = 1;
		public Rendering.ReflectionProbeMode mode;
		public int renderCount;

		public int RenderProbe() {
			return ++renderCount;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}

	public static class Mathf {
		public static int FloorToInt(float f) {
			return (int)Math.Floor(f);
		}

		public static float Round(float f) {
			return (float)Math.Round(f);
		}
	}

	/// <summary>
	/// A straight line between two keys, clamped at the ends.
	/// </summary>
	public class AnimationCurve {
		private float timeStart, valueStart, timeEnd, valueEnd;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
		}

		public float Evaluate(float time) {
			float t = Math.Clamp((time - timeStart) / (timeEnd - timeStart), 0f, 1f);
			return valueStart + (valueEnd - valueStart) * t;
		}
	}

	public enum KeyCode { Keypad1, Keypad2, Keypad3, KeypadMinus, F9, F10, F11 }

	public static class Input {
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}
	}

	public static class Time {
		public static float time;
		public static float timeScale = 1;
		internal static float levelLoadTime;

		public static float timeSinceLevelLoad {
			get { return time - levelLoadTime; }
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Debug {
		/// <summary>
		/// Writes to standard output here, rather than to Unity's console and log.
		/// </summary>
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		/// <summary>
		/// Points to the system temporary folder here, unlike Unity's per-application folder.
		/// </summary>
		public static string persistentDataPath = Path.GetTempPath();
	}

	// One frame in the engine's stead: the keys are down, time advances by the step times timeScale,
	// new enabled MonoBehaviours get Start once, enabled ones Update, then due Invokes run.
	public static class Engine {
		internal static List<(MonoBehaviour behaviour, string methodName, float time)> invokes = new List<(MonoBehaviour, string, float)>();

		public static void Step(float deltaTime, params KeyCode[] keys) {
			Input.keysDown = new HashSet<KeyCode>(keys);
			Time.time += deltaTime * Time.timeScale;
			List<MonoBehaviour> behaviours = GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour.enabled && !behaviour.started) {
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours) {
				if (behaviour != null && behaviour.enabled) {
					behaviour.Call("Update");
				}
			}
			foreach (var due in invokes.FindAll(i => i.time <= Time.time)) {
				invokes.Remove(due);
				if (due.behaviour != null) {
					due.behaviour.Call(due.methodName);
				}
			}
		}
	}

	namespace SceneManagement {
		public struct Scene {
			public string name;
		}

		public static class SceneManager {
			private static Scene activeScene;

			public static Scene GetActiveScene() {
				return activeScene;
			}

			/// <summary>
			/// Destroys the objects there are, with their pending Invokes, and starts the named scene.
			/// </summary>
			public static void LoadScene(string sceneName) {
				foreach (GameObject gameObject in GameObject.all.ToArray()) {
					Object.Destroy(gameObject);
				}
				Engine.invokes.Clear();
				activeScene.name = sceneName;
				Time.levelLoadTime = Time.time;
			}
		}
	}

	namespace Rendering {
		public enum ReflectionProbeMode { Baked, Realtime, Custom }
	}
}
