// Stand-in for the Unity engine: objects, components, transforms and behaviours with their
// Awake/Start/Update calls, coroutines and Invoke, as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		private string objectName;
		private static List<Object> toDestroy = new List<Object>();

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Copies a GameObject with its children and components; a behaviour's field that points inside
		/// the copied tree points at the copy.
		/// </summary>
		public static Object Instantiate(Object original) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, null, copies);
			foreach (Object clone in copies.Values.Where(c => c is MonoBehaviour)) {
				for (Type type = clone.GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (field.GetValue(clone) is Object target && copies.ContainsKey(target)) {
							field.SetValue(clone, copies[target]);
						}
					}
				}
			}
			return copy;
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component component in source.components.Where(c => !(c is Transform))) {
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				copies[component] = clone;
			}
			foreach (Transform child in source.transform.children) {
				Copy(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		/// <summary>
		/// Takes a GameObject with its children out of the scene at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj != null) {
				toDestroy.Add(obj);
			}
		}

		internal static void DestroyPending() {
			foreach (GameObject gameObject in toDestroy.OfType<GameObject>()) {
				gameObject.MarkDestroyed();
				gameObject.transform.parent = null;
			}
			toDestroy.Clear();
			GameObject.all.RemoveAll(g => g.destroyed);
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool destroyed;

		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; private set; }
		public bool activeInHierarchy { get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Only the flag changes: no OnEnable or OnDisable is called, unlike Unity.
		/// </summary>
		public void SetActive(bool value) {
			activeSelf = value;
		}

		/// <summary>
		/// Awake is not called here but at the start of the next frame, whereas Unity calls it at
		/// once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Calls the named method, public or private, on each behaviour of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) {
				MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (method != null) {
					method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
				}
			}
		}

		internal void MarkDestroyed() {
			destroyed = true;
			foreach (Transform child in transform.children) {
				child.gameObject.MarkDestroyed();
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null) {
			gameObject.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	/// <summary>
	/// Position, local scale and parent; no rotation. The world position is the parent's position plus
	/// the parent's world scale times localPosition.
	/// </summary>
	public class Transform : Component {
		private Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
			}
		}

		public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
			set {
				Vector3 scale = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
				Vector3 offset = parent == null ? value : value - parent.position;
				localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class HideInInspector : Attribute {
	}

	public class MonoBehaviour : Behaviour {
		private class Routine {
			public MonoBehaviour owner;
			public string name;
			public IEnumerator steps;
			public float resumeAt;
			public bool done;
		}

		private static List<Routine> routines = new List<Routine>();
		private bool awoken;
		private bool started;

		public static void print(object message) {
			Console.WriteLine(message);
		}

		public void StartCoroutine(string methodName) {
			Run(new Routine { owner = this, name = methodName, steps = (IEnumerator)Call(methodName) });
		}

		public void StartCoroutine(IEnumerator routine) {
			Run(new Routine { owner = this, steps = routine });
		}

		public void StopCoroutine(string methodName) {
			foreach (Routine routine in routines.Where(r => r.owner == this && r.name == methodName)) {
				routine.done = true;
			}
		}

		public void Invoke(string methodName, float time) {
			StartCoroutine(CallLater(methodName, time));
		}

		IEnumerator CallLater(string methodName, float time) {
			yield return new WaitForSeconds(time);
			Call(methodName);
		}

		object Call(string methodName) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(this, null);
		}

		/// <summary>
		/// Runs a coroutine up to its next yield; a WaitForSeconds resumes it after that much scaled time,
		/// anything else on the next frame.
		/// </summary>
		static void Run(Routine routine) {
			if (!routines.Contains(routine)) {
				routines.Add(routine);
			}
			if (!routine.steps.MoveNext()) {
				routine.done = true;
			} else {
				WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
				routine.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
			}
		}

		/// <summary>
		/// One frame of behaviours: Awake for each behaviour on an active object not yet awoken, then
		/// Start, then Update, then the coroutines and Invokes whose time has come.
		/// </summary>
		internal static void Frame() {
			foreach (MonoBehaviour behaviour in Active()) {
				if (!behaviour.awoken) {
					behaviour.awoken = true;
					behaviour.Call("Awake");
				}
			}
			foreach (MonoBehaviour behaviour in Active()) {
				if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
					behaviour.started = true;
					behaviour.Call("Start");
				}
			}
			foreach (MonoBehaviour behaviour in Active()) {
				if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
					behaviour.Call("Update");
				}
			}
			foreach (Routine routine in routines.ToArray()) {
				if (!routine.owner.gameObject.activeInHierarchy) {
					routine.done = true;
				}
				if (!routine.done && Time.time >= routine.resumeAt) {
					Run(routine);
				}
			}
			routines.RemoveAll(r => r.done);
		}

		static List<MonoBehaviour> Active() {
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		internal static void Clear() {
			routines.Clear();
		}
	}
}
