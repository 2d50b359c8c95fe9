// A plain stand-in for the Unity engine, which doesn't run here: the running scene and its loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Time {
	public static float time { get; internal set; }
	/// <summary>
	/// deltaTime is fixed at step here, unlike Unity, where it follows the measured frame time and
	/// gives fixedDeltaTime inside FixedUpdate.
	/// </summary>
	public static float deltaTime => Scene.step;
}

class Routine {
	public MonoBehaviour owner;
	public IEnumerator body;
	public string name;
	public float wake;
	public int frame;
	public bool done;
}

public static class Scene {
	public const float step = 0.02f;
	internal static readonly List<GameObject> roots = new();
	internal static readonly List<Routine> routines = new();
	internal static readonly List<(MonoBehaviour owner, string name, float due)> invokes = new();
	internal static readonly List<(Object target, float due)> doomed = new();
	static int frame;

	public static void Reset() {
		roots.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
		AudioSource.played.Clear(); Gizmos.lines.Clear();
		frame = 0;
		Time.time = 0;
	}

	// An object held outside the running scene, as the editor's assets are.
	public static GameObject Prefab(string name) {
		GameObject prefab = new GameObject(name);
		roots.Remove(prefab);
		return prefab;
	}

	public static List<GameObject> Objects() {
		List<GameObject> all = new();
		void Add(GameObject o) { all.Add(o); foreach (Transform child in o.transform.children) Add(child.gameObject); }
		roots.ForEach(Add);
		return all;
	}

	public static void Run(float seconds) {
		for (int steps = (int)Math.Round(seconds / step); steps > 0; steps--) Step();
	}

	public static void Step() {
		frame++;
		Time.time = frame * step;
		List<GameObject> objects = Objects();
		List<MonoBehaviour> scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		foreach (MonoBehaviour script in scripts)
			if (!script.started) { script.started = true; Call(script, "Start"); }
		// FixedUpdate runs exactly once per Step, in lockstep with Update, while Unity may run it
		// zero or several times in one frame.
		Each(scripts, "FixedUpdate");
		foreach (Component component in objects.SelectMany(o => o.components).ToList()) if (component) component.Simulate();
		Each(scripts, "Update");
		foreach (Routine routine in routines.ToList())
			if (!routine.done && routine.frame < frame && Due(routine.wake)) Advance(routine);
		routines.RemoveAll(r => r.done);
		foreach (var invoke in invokes.Where(i => Due(i.due)).ToList()) {
			invokes.Remove(invoke);
			if (invoke.owner) Call(invoke.owner, invoke.name);
		}
		Each(scripts, "LateUpdate");
		foreach (var doom in doomed.Where(d => Due(d.due)).ToList()) {
			doomed.Remove(doom);
			Remove(doom.target);
		}
	}

	static bool Due(float time) => time <= Time.time + 1e-4f;

	static void Each(List<MonoBehaviour> scripts, string methodName) {
		foreach (MonoBehaviour script in scripts) if (script) Call(script, methodName);
	}

	// Calls an instance method by name, with the argument if it takes one; a coroutine is started.
	internal static void Call(Component component, string methodName, object value = null) {
		MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (method == null) return;
		object[] arguments = method.GetParameters().Length == 1 ? new[] { value } : null;
		object result = method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
		if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)component, routine, methodName);
	}

	internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body, string name) {
		Routine routine = new Routine { owner = owner, body = body, name = name };
		routines.Add(routine);
		Advance(routine);
	}

	// Those of a destroyed owner stop.
	static void Advance(Routine routine) {
		routine.frame = frame;
		if (!routine.owner || !routine.body.MoveNext()) routine.done = true;
		else routine.wake = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
	}

	static void Remove(Object target) {
		if (!target) return;
		if (target is GameObject gameObject) {
			foreach (Transform child in gameObject.transform) Remove(child.gameObject);
			if (gameObject.transform.parent) gameObject.transform.parent.children.Remove(gameObject.transform);
			else roots.Remove(gameObject);
			gameObject.components.ForEach(c => c.destroyed = true);
		} else {
			((Component)target).gameObject.components.Remove((Component)target);
		}
		target.destroyed = true;
	}

	// References inside the copy point at the copies.
	internal static Object Copy(Object original, Action<Transform> place) {
		GameObject source = original as GameObject ?? ((Component)original).gameObject;
		var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
		GameObject copy = Clone(source, null, map);
		copy.name += "(Clone)";
		place?.Invoke(copy.transform);
		foreach (var (from, to) in map.Where(pair => pair.Value is Component and not Transform))
			foreach (FieldInfo field in to.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				object value = field.GetValue(from);
				field.SetValue(to, value is Object o && map.TryGetValue(o, out Object made) ? made : value);
			}
		roots.Add(copy);
		foreach (Object made in map.Values.ToList()) if (made is MonoBehaviour script) Call(script, "Awake");
		return map[original];
	}

	static GameObject Clone(GameObject source, Transform parent, Dictionary<object, Object> map) {
		GameObject copy = Prefab(source.name);
		copy.tag = source.tag;
		map[source] = copy;
		map[source.transform] = copy.transform;
		if (parent) copy.transform.parent = parent;
		copy.transform.localPosition = source.transform.localPosition;
		// Local scale is not copied here, unlike Unity's Instantiate, which copies it with
		// position and rotation.
		copy.transform.localRotation = source.transform.localRotation;
		foreach (Component component in source.components.Skip(1)) {
			Component made = (Component)Activator.CreateInstance(component.GetType(), true);
			made.gameObject = copy;
			copy.components.Add(made);
			map[component] = made;
		}
		foreach (Transform child in source.transform) Clone(child.gameObject, copy.transform, map);
		return copy;
	}
}
