// A plain stand-in for the Unity engine, which doesn't run here: objects, components and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object {
	internal bool destroyed;

	// A destroyed object tests false and equal to null.
	public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
	public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
	public static bool operator !=(Object a, Object b) => !(a == b);

	public static void Destroy(Object obj, float t = 0) => Scene.doomed.Add((obj, Time.time + t));
	public static Object Instantiate(Object original) => Scene.Copy(original, null);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
		Scene.Copy(original, copy => { copy.position = position; copy.rotation = rotation; });
	public static Object[] FindObjectsOfType(Type type) =>
		Scene.Objects().SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
}

public class GameObject : Object {
	public string name;
	public string tag = "Untagged";
	public readonly Transform transform;
	internal readonly List<Component> components = new();

	public GameObject(string name = "New Game Object") {
		this.name = name;
		transform = new Transform { gameObject = this };
		components.Add(transform);
		Scene.roots.Add(this);
	}

	public Component AddComponent(Type type) {
		foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			if (!GetComponent(required.type)) AddComponent(required.type);
		Component component = (Component)Activator.CreateInstance(type, true);
		component.gameObject = this;
		components.Add(component);
		if (Scene.Objects().Contains(this)) Scene.Call(component, "Awake");
		return component;
	}
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
	public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
	public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

	/// <summary>
	/// A tag that was never defined just finds nothing here, where Unity throws for a tag missing
	/// from the tag manager.
	/// </summary>
	public static GameObject FindWithTag(string tag) => Scene.Objects().FirstOrDefault(o => o.tag == tag);

	public void SendMessage(string methodName, object value = null) {
		foreach (Component component in components.ToArray())
			if (component is MonoBehaviour) Scene.Call(component, methodName, value);
	}

	public void BroadcastMessage(string methodName, object value = null) {
		SendMessage(methodName, value);
		foreach (Transform child in transform) child.gameObject.BroadcastMessage(methodName, value);
	}
}

public class Component : Object {
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public string name => gameObject.name;
	public string tag => gameObject.tag;
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
	public Light light => GetComponent<Light>();

	public Component GetComponent(Type type) => gameObject.GetComponent(type);
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

	internal virtual void Simulate() { }
}

public class MonoBehaviour : Component {
	internal bool started;

	public void Invoke(string methodName, float time) => Scene.invokes.Add((this, methodName, Time.time + time));
	/// <summary>
	/// Returns nothing here, where Unity's StartCoroutine returns a Coroutine.
	/// </summary>
	public void StartCoroutine(IEnumerator routine) => Scene.StartCoroutine(this, routine, null);
	public void StartCoroutine(string methodName) => Scene.Call(this, methodName);
	public void StopCoroutine(string methodName) {
		foreach (Routine routine in Scene.routines)
			if (routine.owner == this && routine.name == methodName) routine.done = true;
	}
}

public class Transform : Component, IEnumerable {
	internal Vector3 localPosition;
	internal Quaternion localRotation = Quaternion.identity;
	Transform parentTransform;
	internal readonly List<Transform> children = new();

	public Vector3 position {
		get => parent ? parent.position + parent.rotation * localPosition : localPosition;
		set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
	}

	public Quaternion rotation {
		get => parent ? parent.rotation * localRotation : localRotation;
		set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
	}

	// Keeps the world position and rotation.
	public Transform parent {
		get => parentTransform;
		set {
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			if (parentTransform) parentTransform.children.Remove(this); else Scene.roots.Remove(gameObject);
			parentTransform = value;
			if (value) value.children.Add(this); else Scene.roots.Add(gameObject);
			position = worldPosition;
			rotation = worldRotation;
		}
	}

	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 right => rotation * Vector3.right;

	public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;
	public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

	public void DetachChildren() {
		foreach (Transform child in children.ToArray()) child.parent = null;
	}

	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}
