// Stand-in for the Unity engine (the host, which can't be had here): objects, components and the
// transform hierarchy, written from what the game's scripts call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object {
	public string name;
	internal bool destroyed;
	internal virtual bool alive => !destroyed;

	// As in the engine, a destroyed object equals null and is false.
	public static bool operator ==(Object a, Object b) => a is null || !a.alive ? b is null || !b.alive : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => o != null;
	public override bool Equals(object o) => ReferenceEquals(this, o);
	public override int GetHashCode() => base.GetHashCode();

	// Takes effect at the end of the frame.
	public static void Destroy(Object obj) => Engine.dying.Add((GameObject)obj);

	public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).keep = true;

	// Clones the whole hierarchy with its components' fields; references into it point at the copies.
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		var copies = new Dictionary<Object, Object>();
		var root = Copy((original as Component)?.gameObject ?? (GameObject)original, null, copies);
		foreach (var component in copies.Values.OfType<Component>())
			for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var copy))
						field.SetValue(component, copy);
		// The clone is always made active here, while Unity gives it the original's active state.
		root.active = true;
		root.transform.position = position;
		root.transform.rotation = rotation;
		return copies[original];
	}

	static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
		var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
		Transform from = original.transform, to = copy.transform;
		to.Attach(parent);
		(to.localPosition, to.localRotation, to.localScale) = (from.localPosition, from.localRotation, from.localScale);
		copies[original] = copy;
		copies[from] = to;
		foreach (var component in original.components.Where(c => c != from)) {
			var clone = component.Clone();
			clone.gameObject = copy;
			copy.components.Add(clone);
			copies[component] = clone;
		}
		foreach (Transform child in from) Copy(child.gameObject, to, copies);
		return copy;
	}
}

public class GameObject : Object {
	// Every object in the loaded scenes, in the order they were made.
	public static readonly List<GameObject> all = new List<GameObject>();
	public string tag = "Untagged";
	public bool active = true;
	public readonly Transform transform;
	internal readonly List<Component> components = new List<Component>();
	internal bool keep;

	public GameObject(string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		all.Add(this);
	}

	public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

	public T AddComponent<T>() where T : Component, new() {
		var component = new T { gameObject = this };
		components.Add(component);
		return component;
	}

	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	public void SetActiveRecursively(bool state) {
		active = state;
		foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
	}

	/// <summary>
	/// Only an exact name matches here; Unity's Find also takes a path of names joined by '/'.
	/// </summary>
	public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

	/// <summary>
	/// A tag with no objects, defined or not, gives an empty array here, while Unity throws for a
	/// tag that is not defined.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	internal override bool alive => gameObject.alive;
	public Transform transform => gameObject.transform;
	public new string name => gameObject.name;
	public string tag => gameObject.tag;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	public AudioSource audio => GetComponent<AudioSource>();
	public Animation animation => GetComponent<Animation>();
	public Renderer renderer => GetComponent<Renderer>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	internal virtual Component Clone() => (Component)MemberwiseClone();
}

public class MonoBehaviour : Component {
	public bool enabled = true;
	internal bool started;

	// Runs to the first yield at once; the engine goes on with it each frame until it ends.
	public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Coroutine { owner = this, routine = routine });

	internal override Component Clone() {
		var clone = (MonoBehaviour)base.Clone();
		clone.started = false;
		return clone;
	}
}

public class Transform : Component, IEnumerable {
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;
	Transform up;
	readonly List<Transform> children = new List<Transform>();

	// Setting the parent keeps the world position and rotation.
	public Transform parent {
		get => up;
		set { var (p, r) = (position, rotation); Attach(value); position = p; rotation = r; }
	}

	internal void Attach(Transform parent) {
		up?.children.Remove(this);
		up = parent;
		parent?.children.Add(this);
	}

	public Vector3 position {
		get => up == null ? localPosition : up.TransformPoint(localPosition);
		set => localPosition = up == null ? value : up.InverseTransformPoint(value);
	}

	public Quaternion rotation {
		get => up == null ? localRotation : up.rotation * localRotation;
		set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
	}

	public Vector3 eulerAngles {
		get => rotation.eulerAngles;
		set => rotation = Quaternion.Euler(value);
	}

	internal Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);

	public Vector3 TransformPoint(Vector3 point) {
		var local = localPosition + localRotation * Vector3.Scale(localScale, point);
		return up == null ? local : up.TransformPoint(local);
	}

	internal Vector3 InverseTransformPoint(Vector3 point) {
		if (up != null) point = up.InverseTransformPoint(point);
		var v = Quaternion.Inverse(localRotation) * (point - localPosition);
		return new Vector3(Divide(v.x, localScale.x), Divide(v.y, localScale.y), Divide(v.z, localScale.z));
	}

	static float Divide(float a, float b) => b == 0 ? 0 : a / b;

	public void Rotate(Vector3 eulerAngles) => localRotation = (localRotation * Quaternion.Euler(eulerAngles)).normalized;

	public void Translate(Vector3 translation) => position += rotation * translation;

	public Transform GetChild(int index) => children[index];

	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}
