// A stand-in for the Unity engine, not Unity: objects, components and the frame loop that runs the game's scripts, with simple box physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal static int LastId;
		internal int Id = ++LastId;
		public string name;

		public static GameObject Instantiate(GameObject original) {
			return original.Copy(original.name + "(Clone)", null);
		}

		/// <summary>
		/// With no delay, the object is deactivated at once and dropped at the end of the frame,
		/// unlike Unity, which leaves it active until then; a component passed here throws on the
		/// cast, where Unity removes just that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) {
			var go = (GameObject)obj;
			if (t <= 0f)
				go.SetActive(false);
			Engine.Destroyed.Add((go, Time.time + t));
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> Components = new List<Component>();
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = new Transform(this);
			Engine.Objects.Add(this);
		}

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name) {
			return Engine.Objects.FirstOrDefault(a => a.name == name && a.activeInHierarchy);
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new() {
			return Attach(new T());
		}

		T Attach<T>(T component) where T : Component {
			component.gameObject = this;
			Components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			return Components.OfType<T>().FirstOrDefault();
		}

		internal GameObject Copy(string name, Transform parent) {
			var copy = new GameObject(name) { activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			foreach (var component in Components)
				copy.Attach(component.Copy());
			foreach (var child in transform.Children)
				child.gameObject.Copy(child.gameObject.name, copy.transform);
			return copy;
		}
	}

	public class Transform {
		public readonly GameObject gameObject;
		internal readonly List<Transform> Children = new List<Transform>();
		public Vector3 localPosition;
		private Transform _parent;

		internal Transform(GameObject gameObject) {
			this.gameObject = gameObject;
		}

		public Vector3 position {
			// Positions only add up the parents' offsets, unlike Unity, which also applies their
			// rotation and scale.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent {
			get { return _parent; }
			set {
				var keep = position;
				_parent?.Children.Remove(this);
				_parent = value;
				value?.Children.Add(this);
				position = keep;
			}
		}

		public Transform GetChild(int index) {
			return Children[index];
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInParent<T>() {
			for (var t = transform; t != null; t = t.parent) {
				var component = t.gameObject.GetComponent<T>();
				if (component != null)
					return component;
			}
			return default(T);
		}

		internal Component Copy() {
			// MemberwiseClone copies every field, private ones too, and keeps references pointing
			// at the original's objects, unlike Unity's Instantiate, which copies serialized
			// fields and remaps references inside the copied hierarchy.
			var copy = (Component)MemberwiseClone();
			copy.Id = ++LastId;
			return copy;
		}
	}

	public class MonoBehaviour : Component {
		internal bool Started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
		}

		public static void print(object message) {
			Console.WriteLine(message);
		}
	}

	public class WaitForSeconds {
		internal readonly float Seconds;

		public WaitForSeconds(float seconds) {
			Seconds = seconds;
		}
	}

	// The host's side: the scene's objects, and one frame of the loop at a time.
	public static class Engine {
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<(GameObject Target, float At)> Destroyed = new List<(GameObject, float)>();
		static readonly List<Routine> _routines = new List<Routine>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> _touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

		class Routine {
			public MonoBehaviour Owner;
			public IEnumerator Steps;
			public float Until;
		}

		public static void Reset() {
			Objects.Clear();
			Destroyed.Clear();
			_routines.Clear();
			_touching.Clear();
			Time.time = 0f;
			Random.Source = new System.Random(0);
			Input.Clear();
			Resources.Clear();
			PlayerPrefs.Clear();
			GUI.Labels.Clear();
			SceneManagement.SceneManager.LoadedScene = null;
		}

		public static void Frame() {
			var routines = _routines.ToList();
			Send(false, "Start");
			Send(true, "Update");
			foreach (var routine in routines.Where(a => a.Until <= Time.time)) {
				if (!routine.Owner.gameObject.activeInHierarchy || !Step(routine))
					_routines.Remove(routine);
			}
			Send(false, "Start");
			Physics();
			GUI.Labels.Clear();
			Send(true, "OnGUI");
			foreach (var destroyed in Destroyed.Where(a => a.At <= Time.time).ToList()) {
				destroyed.Target.SetActive(false);
				Remove(destroyed.Target);
				Destroyed.Remove(destroyed);
			}
			Input.Down.Clear();
			Time.time += Time.deltaTime;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
			var routine = new Routine { Owner = owner, Steps = steps };
			if (Step(routine))
				_routines.Add(routine);
		}

		static bool Step(Routine routine) {
			if (!routine.Steps.MoveNext())
				return false;
			var wait = routine.Steps.Current as WaitForSeconds;
			routine.Until = Time.time + (wait != null ? wait.Seconds : 0f);
			return true;
		}

		internal static void Remove(GameObject go) {
			Objects.Remove(go);
			foreach (var child in go.transform.Children)
				Remove(child.gameObject);
		}

		/// <summary>
		/// Only Start, Update, OnGUI and OnTriggerEnter2D are ever called here, unlike Unity, which
		/// also sends Awake, OnEnable, FixedUpdate and other messages.
		/// </summary>
		static void Send(bool started, string method) {
			foreach (var behaviour in Objects.ToList().SelectMany(a => a.Components.OfType<MonoBehaviour>()).ToList()) {
				if (behaviour.Started == started && behaviour.gameObject.activeInHierarchy) {
					behaviour.Started = true;
					Call(behaviour, method);
				}
			}
		}

		static void Call(MonoBehaviour behaviour, string method, params object[] args) {
			var key = (behaviour.GetType(), method);
			MethodInfo info;
			if (!_methods.TryGetValue(key, out info))
				_methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			info?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		static void Physics() {
			var active = Objects.Where(a => a.activeInHierarchy).ToList();
			var boxes = active.Select(a => a.GetComponent<BoxCollider2D>()).Where(a => a != null).ToList();
			foreach (var body in active.Select(a => a.GetComponent<Rigidbody2D>()).Where(a => a != null)) {
				var box = body.GetComponent<BoxCollider2D>();
				var from = body.transform.position;
				var to = new Vector3(from.x + body.velocity.x * Time.deltaTime, from.y + body.velocity.y * Time.deltaTime, from.z);
				body.transform.position = to;
				if (box != null && !box.isTrigger && boxes.Any(a => a != box && !a.isTrigger && Overlap(box, a) && !Overlap(box, a, from - to)))
					body.transform.position = from;
			}
			var bodies = boxes.Where(a => a.GetComponent<Rigidbody2D>() != null).ToList();
			var touching = new List<(BoxCollider2D, BoxCollider2D)>();
			foreach (var a in bodies)
				foreach (var b in boxes)
					if (a != b && (a.isTrigger || b.isTrigger) && Overlap(a, b) && (!bodies.Contains(b) || a.Id < b.Id))
						touching.Add((a, b));
			foreach (var (a, b) in touching.Where(p => !_touching.Contains(p)).ToList()) {
				Enter(a, b);
				Enter(b, a);
			}
			_touching = new HashSet<(BoxCollider2D, BoxCollider2D)>(touching);
		}

		static bool Overlap(BoxCollider2D a, BoxCollider2D b, Vector3 shift = default(Vector3)) {
			var pa = a.transform.position + shift;
			var pb = b.transform.position;
			return Math.Abs(pa.x + a.offset.x - pb.x - b.offset.x) * 2 < a.size.x + b.size.x
				&& Math.Abs(pa.y + a.offset.y - pb.y - b.offset.y) * 2 < a.size.y + b.size.y;
		}

		static void Enter(BoxCollider2D self, BoxCollider2D other) {
			foreach (var behaviour in self.gameObject.Components.OfType<MonoBehaviour>().ToList())
				if (self.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
					Call(behaviour, "OnTriggerEnter2D", other);
		}
	}
}
