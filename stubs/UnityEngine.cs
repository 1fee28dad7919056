// Stand-in for the Unity engine: the members that src/ and the game's start call, and a frame loop
// (Engine.Step) that the start and the tests drive. It draws nothing: it prints a line, with the game
// time, for each thing a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Engine {
	internal static List<GameObject> scene = new List<GameObject>();
	internal static List<Coroutine> running = new List<Coroutine>();
	internal static List<(Object obj, float time)> doomed = new List<(Object obj, float time)>();

	public static void Reset() {
		scene.Clear();
		running.Clear();
		doomed.Clear();
		Time.time = 0;
	}

	public static void Click(float x, float z) {
		Input.mousePosition = new Vector3(x, z, 0);
		Input.down = true;
	}

	// One frame: coroutines resume, and what is due to be destroyed goes.
	public static void Step(float seconds) {
		Time.time += seconds;
		foreach (Coroutine routine in running.ToArray()) {
			if (routine.owner && !routine.done && routine.Ready())
				routine.Resume();
		}
		running.RemoveAll(routine => routine.done || !routine.owner);
		foreach ((Object obj, float time) entry in doomed.FindAll(entry => entry.time <= Time.time))
			entry.obj.Kill();
		doomed.RemoveAll(entry => entry.time <= Time.time);
		Input.down = false;
	}

	internal static void Log(string line) {
		Console.WriteLine("[" + Time.time.ToString("F2") + "] " + line);
	}
}

public static class Time {
	public static float time;
}

public static class Input {
	public static Vector3 mousePosition;
	internal static bool down;

	public static bool GetMouseButtonDown(int button) => down && button == 0;
}

public static class Random {
	static System.Random random = new System.Random();

	public static int Range(int min, int max) => random.Next(min, max);
}

public struct Vector3 {
	public float x, y, z;

	public Vector3(float x, float y, float z) {
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public override string ToString() => "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
}

public struct Quaternion {
	public static Quaternion identity;
}

public class Object {
	public string name;
	internal bool destroyed;

	public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

	/// <summary>
	/// The cast to GameObject throws for any other Object, whereas Unity also clones a Component
	/// together with its GameObject.
	/// </summary>
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
		GameObject copy = ((GameObject)original).Copy(null);
		copy.name = original.name + "(Clone)";
		copy.transform.position = position;
		return copy;
	}

	// At the end of the frame, or t seconds later.
	public static void Destroy(Object obj, float t = 0) {
		Engine.doomed.Add((obj, Time.time + t));
	}

	internal virtual void Kill() {
		destroyed = true;
	}
}

public class GameObject : Object {
	public string tag;
	public Transform transform;
	internal List<Component> components = new List<Component>();
	bool shown = true;

	public GameObject(string name) {
		this.name = name;
		transform = AddComponent<Transform>();
		Engine.scene.Add(this);
	}

	public bool active {
		get { return shown; }
		set {
			if (value && !shown)
				Engine.Log(name + " shown");
			shown = value;
		}
	}

	public Animation animation => GetComponent<Animation>();

	public Renderer renderer => GetComponent<Renderer>();

	public T GetComponent<T>() where T : Component {
		return (T)components.Find(component => component is T);
	}

	public T AddComponent<T>() where T : Component, new() {
		T component = new T();
		Attach(component);
		return component;
	}

	void Attach(Component component) {
		component.gameObject = this;
		components.Add(component);
		if (component is MonoBehaviour behaviour)
			Engine.running.Add(new Coroutine { owner = behaviour, routine = behaviour.Begin() });
	}

	public Component[] GetComponentsInChildren(Type type) => components.FindAll(type.IsInstanceOfType)
			.Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren(type))).ToArray();

	/// <summary>
	/// Unknown tags give an empty array here, while Unity throws for an undefined tag, and inactive
	/// objects are returned too, which Unity leaves out.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.FindAll(found => found.tag == tag).ToArray();

	internal GameObject Copy(Transform parent) {
		GameObject copy = new GameObject(name);
		copy.tag = tag;
		copy.transform.position = transform.position;
		copy.transform.parent = parent;
		foreach (Component component in components) {
			if (!(component is Transform))
				copy.Attach(component.Clone());
		}
		foreach (Transform child in transform.children)
			child.gameObject.Copy(copy.transform);
		return copy;
	}

	internal override void Kill() {
		base.Kill();
		Engine.scene.Remove(this);
		transform.parent = null;
		foreach (Component component in components)
			component.destroyed = true;
		foreach (Transform child in transform.children.ToArray())
			child.gameObject.Kill();
	}
}

public class Component : Object {
	public GameObject gameObject;

	public Transform transform => gameObject.transform;

	public Animation animation => gameObject.animation;

	internal Component Clone() => (Component)MemberwiseClone();

	internal override void Kill() {
		base.Kill();
		gameObject.components.Remove(this);
	}
}

public class Transform : Component {
	Vector3 place;
	Transform above;
	internal List<Transform> children = new List<Transform>();

	// In world terms; a parent's move moves its children, and setting a parent keeps the position.
	public Vector3 position {
		get { return place; }
		set {
			foreach (Transform child in children)
				child.position = new Vector3(child.place.x + value.x - place.x, child.place.y + value.y - place.y, child.place.z + value.z - place.z);
			place = value;
		}
	}

	public Transform parent {
		get { return above; }
		set {
			if (above != null)
				above.children.Remove(this);
			above = value;
			if (value != null)
				value.children.Add(this);
		}
	}
}

public class MonoBehaviour : Component {
	// Runs the routine at once up to its first yield.
	public Coroutine StartCoroutine(IEnumerator routine) {
		Coroutine coroutine = new Coroutine { owner = this, routine = routine };
		Engine.running.Add(coroutine);
		coroutine.Resume();
		return coroutine;
	}

	public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)GetType().GetMethod(methodName).Invoke(this, null));

	// Start, in the first frame after the behaviour joins the scene.
	internal IEnumerator Begin() {
		if (GetType().GetMethod("Start")?.Invoke(this, null) is IEnumerator routine)
			StartCoroutine(routine);
		yield break;
	}
}

public class Coroutine {
	internal MonoBehaviour owner;
	internal IEnumerator routine;
	internal bool done;
	float until;

	// It waits a frame (null), some seconds, or for another routine to end.
	internal bool Ready() => routine.Current is Coroutine other ? other.done : Time.time >= until;

	internal void Resume() {
		done = !routine.MoveNext();
		until = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
	}
}

public class WaitForSeconds {
	internal float seconds;

	public WaitForSeconds(float seconds) {
		this.seconds = seconds;
	}
}

public class Camera : Component {
	public static Camera main;

	/// <summary>
	/// The last camera constructed becomes main, while Unity's Camera.main is the first enabled
	/// camera tagged MainCamera.
	/// </summary>
	public Camera() {
		main = this;
	}

	// The screen is the board from above: screen point (x, y) is world point (x, z).
	public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = new Vector3(position.x, transform.position.y, position.y) };
}

// It points straight down.
public struct Ray {
	public Vector3 origin;
}

public struct RaycastHit {
	public Transform transform;
}

// A box one unit wide and deep around its object.
public class BoxCollider : Component {
}

public static class Physics {
	/// <summary>
	/// The first collider in scene order within half a unit in x and z is returned, not the nearest
	/// hit as in Unity, and direction, collider size and scale are ignored.
	/// </summary>
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
		hitInfo = new RaycastHit();
		foreach (GameObject found in Engine.scene) {
			Vector3 place = found.transform.position;
			if (found.GetComponent<BoxCollider>() && Math.Abs(place.x - ray.origin.x) <= 0.5f
					&& Math.Abs(place.z - ray.origin.z) <= 0.5f && ray.origin.y - place.y <= maxDistance) {
				hitInfo.transform = found.transform;
				return true;
			}
		}
		return false;
	}
}

public class AnimationClip {
	public float length;
}

public class Animation : Component {
	public AnimationClip clip;
	Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

	public void AddClip(AnimationClip clip, string newName) {
		clips[newName] = clip;
	}

	/// <summary>
	/// An AnimationClip is returned here, while Unity's Animation indexer gives an AnimationState.
	/// </summary>
	public AnimationClip this[string name] => clips[name];

	public void Play(string animation) {
		Engine.Log(gameObject.name + " plays " + animation + " at " + transform.position);
	}
}

public class Renderer : Component {
	public bool enabled = true;
}

public class AudioSource : Component {
	public float pitch = 1;

	public void Play() {
		Engine.Log(gameObject.name + " sounds at pitch " + pitch);
	}
}

public class GUIText : Component {
	string shown;

	public string text {
		get { return shown; }
		set {
			if (value != shown)
				Engine.Log(gameObject.name + " reads " + value);
			shown = value;
		}
	}
}

public class GUITexture : Component {
}
