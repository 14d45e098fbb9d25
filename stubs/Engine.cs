// Stand-in for the Unity engine (objects, messages, frames, coroutines, plain physics), not a
// rebuild of it: only what the game's scripts and the example call. Host is the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		// A game object goes at the end of the frame, as in Unity; a texture at once.
		public static void Destroy (Object obj) {
			if (obj is GameObject gameObject) {
				Host.destroyQueue.Add (gameObject);
			} else if (obj != null) {
				obj.destroyed = true;
			}
		}

		/// <summary>
		/// The cast means passing a component throws here, unlike Unity, which clones the
		/// component's GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = ((GameObject)original).Clone (null);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Host.Add (clone);
			return clone;
		}

		internal object Copy () {
			return MemberwiseClone ();
		}

		// A destroyed object compares equal to null.
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return base.Equals (other);
		}

		public override int GetHashCode () {
			return base.GetHashCode ();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();
		internal bool inScene;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform> ();
		}

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool CompareTag (string value) {
			return tag == value;
		}

		public void SetActive (bool value) {
			List<GameObject> before = Subtree ().Where (g => g.activeInHierarchy).ToList ();
			activeSelf = value;
			foreach (GameObject g in Subtree ()) {
				if (g.inScene && before.Contains (g) != g.activeInHierarchy) {
					g.Notify (g.activeInHierarchy);
				}
			}
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			if (inScene && activeInHierarchy && component is MonoBehaviour behaviour) {
				Host.Wake (behaviour);
			}
			return component;
		}

		internal List<GameObject> Subtree () {
			List<GameObject> all = new List<GameObject> { this };
			foreach (Transform child in transform) {
				all.AddRange (child.gameObject.Subtree ());
			}
			return all;
		}

		internal void Notify (bool enabled) {
			if (enabled) {
				components.OfType<MonoBehaviour> ().ToList ().ForEach (Host.Wake);
			} else {
				Send ("OnDisable");
			}
		}

		internal void Send (string message, params object[] args) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToList ()) {
				behaviour.Send (message, args);
			}
		}

		internal GameObject Clone (Transform parent) {
			GameObject clone = (GameObject)Copy ();
			clone.name = name + "(Clone)";
			clone.components = components.Select (c => (Component)c.Copy ()).ToList ();
			clone.components.ForEach (c => c.gameObject = clone);
			clone.transform = clone.GetComponent<Transform> ();
			clone.transform.children = new List<Transform> ();
			clone.transform.parent = null;
			clone.transform.SetParent (parent);
			foreach (Transform child in transform) {
				child.gameObject.Clone (clone.transform);
			}
			return clone;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;
		/// <summary>
		/// A plain field here, so changing it calls no OnEnable or OnDisable, unlike Unity's
		/// enabled property; only Update and FixedUpdate check it.
		/// </summary>
		public bool enabled = true;

		/// <summary>
		/// Returns nothing, unlike Unity, which returns a Coroutine; as in Unity, the first step
		/// runs at once.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) {
			Host.Step (new Host.Routine { owner = this, body = routine });
		}

		internal void Send (string message, params object[] args) {
			MethodInfo method = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public class Transform : Component, IEnumerable {
		/// <summary>
		/// World position only: moving a parent leaves its children where they are, unlike Unity.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		public Quaternion rotation = Quaternion.identity;
		internal Transform parent;
		internal List<Transform> children = new List<Transform> ();

		public void SetParent (Transform newParent) {
			parent?.children.Remove (this);
			parent = newParent;
			newParent?.children.Add (this);
		}

		public IEnumerator GetEnumerator () {
			return children.ToList ().GetEnumerator ();
		}

		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Quaternion turn = Quaternion.AngleAxis (angle, axis);
			position = point + turn * (position - point);
			rotation = turn * rotation;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame {
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		internal bool resting;

		public void AddForce (Vector3 force, ForceMode mode) {
			velocity = velocity + force;
		}
	}

	public enum ForceMode { VelocityChange }

	public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

	public class BoxCollider : Component {
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	public static class Time {
		public static float deltaTime {
			// Fixed at 0.02 s every frame, unlike Unity's measured frame time, so Time.time is
			// frame × 0.02 and frame 25 reads 0.5.
			get { return 0.02f; }
		}

		public static float time {
			get { return Host.frame * deltaTime; }
		}
	}

	// The host's side: loads the scene's objects and runs its frames.
	public static class Host {
		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public float until;
			public int frame;
		}

		internal static int frame;
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<GameObject> destroyQueue = new List<GameObject> ();
		static List<Routine> routines = new List<Routine> ();
		public static bool quit;
		// Fixed physics steps in a frame: more than one where a frame runs long.
		public static int fixedSteps = 1;

		// Replaces the running scene, as loading a scene does; prefabs are left out of it.
		public static void Load (params GameObject[] roots) {
			scene.Where (g => g.transform.parent == null).ToList ().ForEach (Remove);
			routines.Clear ();
			destroyQueue.Clear ();
			quit = false;
			foreach (GameObject root in roots) {
				Add (root);
			}
		}

		internal static void Add (GameObject root) {
			List<GameObject> all = root.Subtree ();
			foreach (GameObject g in all) {
				g.inScene = true;
				scene.Add (g);
			}
			foreach (GameObject g in all.Where (g => g.activeInHierarchy)) {
				g.Notify (true);
			}
		}

		internal static void Wake (MonoBehaviour behaviour) {
			if (!behaviour.awoken) {
				behaviour.awoken = true;
				behaviour.Send ("Awake");
			}
			behaviour.Send ("OnEnable");
		}

		static void Remove (GameObject root) {
			foreach (GameObject g in root.Subtree ().Where (g => !g.destroyed)) {
				if (g.activeInHierarchy) {
					g.Notify (false);
				}
				g.destroyed = true;
				g.components.ForEach (c => c.destroyed = true);
				scene.Remove (g);
			}
			root.transform.SetParent (null);
		}

		static List<T> Active<T> () {
			return scene.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToList ();
		}

		static void Each (string message) {
			foreach (MonoBehaviour behaviour in Active<MonoBehaviour> ()) {
				if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
					behaviour.Send (message);
				}
			}
		}

		internal static void Step (Routine routine) {
			if (!routine.body.MoveNext ()) {
				return;
			}
			routine.wait = routine.body.Current;
			routine.frame = frame;
			if (routine.wait is WaitForSeconds wait) {
				routine.until = Time.time + wait.seconds;
			}
			routines.Add (routine);
		}

		static void Resume (Func<Routine, bool> due) {
			foreach (Routine routine in routines.Where (due).ToList ()) {
				routines.Remove (routine);
				if (!routine.owner.destroyed) {
					Step (routine);
				}
			}
		}

		public static void Frame () {
			frame++;
			foreach (MonoBehaviour behaviour in Active<MonoBehaviour> ().Where (b => !b.started)) {
				behaviour.started = true;
				behaviour.Send ("Start");
			}
			for (int step = 0; step < fixedSteps; step++) {
				Each ("FixedUpdate");
				Physics ();
			}
			Each ("Update");
			Resume (r => r.wait is WaitForSeconds ? Time.time >= r.until - 0.001f : r.wait == null && frame > r.frame);
			Resume (r => r.wait is WaitForEndOfFrame);
			destroyQueue.Where (g => !g.destroyed).ToList ().ForEach (Remove);
			destroyQueue.Clear ();
			Input.mouseDown = Input.mouseUp = Input.escape = false;
		}

		// Gravity on free bodies; one that comes down onto a box's top rests there.
		static void Physics () {
			// Bodies here only fall onto box tops, unlike Unity. They never hit each other or a
			// box's sides and ignore their rotation, and a resting one stays put even if the box
			// moves away.
			foreach (Rigidbody body in Active<Rigidbody> ().Where (b => !b.isKinematic && !b.resting)) {
				Vector3 from = body.transform.position;
				body.velocity = body.velocity + new Vector3 (0, -9.81f * Time.deltaTime, 0);
				Vector3 to = from + body.velocity * Time.deltaTime;
				body.transform.position = to;
				foreach (BoxCollider box in Active<BoxCollider> ()) {
					Transform t = box.transform;
					float top = t.position.y + t.localScale.y / 2;
					if (from.y >= top && to.y < top && Mathf.Abs (to.x - t.position.x) <= t.localScale.x / 2 && Mathf.Abs (to.z - t.position.z) <= t.localScale.z / 2) {
						body.transform.position = new Vector3 (to.x, top, to.z);
						body.velocity = new Vector3 (0, 0, 0);
						body.resting = true;
						body.gameObject.Send ("OnCollisionEnter", new Collision { gameObject = box.gameObject });
						break;
					}
				}
			}
		}
	}
}
