// Stand-in for the Unity 4 engine, not the engine itself: objects, components and the scene they live in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
	string objectName;
	internal bool destroyed;

	public virtual string name { get { return objectName; } set { objectName = value; } }

	internal virtual bool dead { get { return destroyed; } }

	// A destroyed object compares equal to null, as in Unity.
	public static bool operator == (Object a, Object b) {
		bool aNull = a is null || a.dead, bNull = b is null || b.dead;
		return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
	}
	public static bool operator != (Object a, Object b) { return !(a == b); }
	public override bool Equals (object other) { return ReferenceEquals(this, other); }
	public override int GetHashCode () { return base.GetHashCode(); }

	public static Object Instantiate (Object original) {
		var map = new Dictionary<object, object>();
		GameObject copy = GameObject.Copy((GameObject)original, null, map);
		copy.name = original.name + "(Clone)";
		// References into the copied hierarchy are pointed at the copies.
		foreach (Component c in map.Values.OfType<Component>().ToList()) {
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					if (v is Object && map.TryGetValue(v, out object found)) f.SetValue(c, found);
				}
			}
		}
		return copy;
	}

	public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
		var copy = (GameObject)Instantiate(original);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}

	public static void Destroy (Object obj) { Destroy(obj, 0); }

	/// <summary>
	/// Done at the end of the frame in which the delay runs out.
	/// </summary>
	public static void Destroy (Object obj, float t) {
		Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
	}

	internal virtual void Kill () { destroyed = true; }
}

public class GameObject : Object {
	internal List<Component> components = new List<Component>();
	public string tag = "Untagged";

	public GameObject (string name, params Type[] components) {
		this.name = name;
		transform = (Transform)AddComponent(typeof(Transform));
		foreach (Type t in components) AddComponent(t);
		Engine.scene.Add(this);
	}

	public Transform transform { get; private set; }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }

	public Component AddComponent (Type type) {
		var c = (Component)Activator.CreateInstance(type);
		c.gameObject = this;
		components.Add(c);
		return c;
	}

	public T GetComponent<T> () where T : Component { return components.OfType<T>().FirstOrDefault(); }

	/// <summary>
	/// The object's own components first, then its children's, depth first.
	/// </summary>
	public T[] GetComponentsInChildren<T> () where T : Component {
		var found = new List<T>(components.OfType<T>());
		foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
		return found.ToArray();
	}

	public bool CompareTag (string tag) { return this.tag == tag; }

	public static GameObject Find (string name) { return Engine.scene.FirstOrDefault(g => g.name == name); }

	public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.scene.Where(g => g.tag == tag).ToArray(); }

	internal static GameObject Copy (GameObject original, Transform parent, Dictionary<object, object> map) {
		var go = new GameObject(original.name);
		go.tag = original.tag;
		go.transform.parent = parent;
		go.transform.localPosition = original.transform.localPosition;
		go.transform.localRotation = original.transform.localRotation;
		go.transform.localScale = original.transform.localScale;
		map[original] = go;
		map[original.transform] = go.transform;
		foreach (Component c in original.components.Where(c => !(c is Transform))) {
			Component copy = c.Copy();
			copy.gameObject = go;
			go.components.Add(copy);
			map[c] = copy;
		}
		foreach (Transform child in original.transform.children) Copy(child.gameObject, go.transform, map);
		return go;
	}

	internal override void Kill () {
		base.Kill();
		foreach (Transform child in transform.children.ToList()) child.gameObject.Kill();
		transform.parent = null;
		Engine.scene.Remove(this);
	}
}

public class Component : Object {
	internal bool started;

	public GameObject gameObject { get; internal set; }
	public Transform transform { get { return gameObject.transform; } }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

	internal override bool dead { get { return destroyed || gameObject.destroyed; } }

	public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }

	public bool CompareTag (string tag) { return gameObject.CompareTag(tag); }

	internal Component Copy () {
		var copy = (Component)MemberwiseClone();
		copy.started = false;
		return copy;
	}

	internal override void Kill () {
		base.Kill();
		gameObject.components.Remove(this);
	}
}

/// <summary>
/// Position and rotation are kept relative to the parent, so a child follows it.
/// </summary>
public class Transform : Component {
	internal Vector3 localPosition;
	internal Quaternion localRotation = Quaternion.identity;
	internal List<Transform> children = new List<Transform>();
	Transform parentTransform;

	public Vector3 localScale { get; set; } = Vector3.one;

	public Vector3 position {
		get { return parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
		set { localPosition = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
	}

	public Quaternion rotation {
		get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
		set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
	}

	/// <summary>
	/// Setting it keeps the world position and rotation.
	/// </summary>
	public Transform parent {
		get { return parentTransform; }
		set {
			Vector3 p = position;
			Quaternion r = rotation;
			if (!(parentTransform is null)) parentTransform.children.Remove(this);
			parentTransform = value;
			if (!(value is null)) value.children.Add(this);
			position = p;
			rotation = r;
		}
	}

	public Vector3 forward { get { return rotation * Vector3.forward; } }
	public Vector3 up { get { return rotation * Vector3.up; } }

	public void Translate (Vector3 translation) { position += rotation * translation; }
	public void Translate (float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	public void Rotate (Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
	public void LookAt (Transform target) { rotation = Quaternion.LookRotation(target.position - position); }
}

public class Behaviour : Component {
	public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
}

public class Camera : Behaviour {
}

public class Rigidbody : Component {
	public Vector3 velocity;
	public Vector3 angularVelocity;
	public bool isKinematic;
	public bool useGravity = true;

	public void AddForce (Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
	public void AddTorque (Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

	Vector3 Change (Vector3 v, ForceMode mode) {
		return isKinematic ? Vector3.zero : mode == ForceMode.Acceleration ? v * Time.deltaTime : v;
	}
}

public enum ForceMode { VelocityChange = 2, Acceleration = 5 }

public class Collider : Component {
	public bool isTrigger;
}

public class SphereCollider : Collider {
	public float radius = 0.5f;
}

public class Collision {
	public Collision (GameObject other) { gameObject = other; }

	public GameObject gameObject { get; private set; }
}

public class Renderer : Component {
	public bool enabled = true;
}

public class TextMesh : Component {
	public string text = "";
}

public class AudioClip : Object {
}

public class AudioSource : Behaviour {
	public AudioClip clip;

	public bool isPlaying { get; private set; }

	public void Play () { isPlaying = true; }
}

public class Material : Object {
}

public class AddComponentMenu : Attribute {
	public AddComponentMenu (string menuName) { }
}

public class RequireComponent : Attribute {
	public RequireComponent (Type requiredComponent) { }
}

/// <summary>
/// Unity's numbers: a letter its lower-case code, digits and punctuation their ASCII codes.
/// </summary>
public enum KeyCode {
	None = 0, Escape = 27, Space = 32, Exclaim, DoubleQuote, Hash, Dollar, Ampersand = 38, Quote, LeftParen, RightParen,
	Asterisk, Plus, Comma, Minus, Period, Slash, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8,
	Alpha9, Colon, Semicolon, Less, Equals, Greater, Question, At, LeftBracket = 91, Backslash, RightBracket, Caret,
	Underscore, BackQuote, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightApple, LeftApple
}
}
