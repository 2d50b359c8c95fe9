// A plain stand-in for the Unity engine, which doesn't run here: bodies, box colliders, triggers and rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Rigidbody : Component {
	public Vector3 velocity;
	public Vector3 angularVelocity;
	public bool isKinematic;
	readonly HashSet<Collider> inside = new();

	// Axis by axis, a body stops where it would go deeper into a solid box.
	internal override void Simulate() {
		// No gravity acts here, unlike a Unity Rigidbody, which falls by default.
		if (isKinematic) return;
		Collider own = GetComponent<Collider>();
		List<Collider> others = own ? Physics.Colliders().Where(c => c != own).ToList() : new();
		for (int axis = 0; axis < 3; axis++) {
			Vector3 move = Vector3.zero;
			move[axis] = velocity[axis] * Time.deltaTime;
			transform.position += move;
			Vector3 at = transform.position;
			if (others.Any(c => !c.isTrigger && c.Overlaps(own) && Math.Abs((at - c.transform.position)[axis]) < Math.Abs((at - move - c.transform.position)[axis]))) {
				transform.position -= move;
				velocity[axis] = 0;
			}
		}
		foreach (Collider trigger in others.Where(c => c.isTrigger)) {
			if (!trigger.Overlaps(own)) inside.Remove(trigger);
			else if (inside.Add(trigger)) gameObject.SendMessage("OnTriggerEnter", trigger);
		}
	}
}

// The box around size turned by the object's rotation.
public class Collider : Component {
	public Vector3 size = new Vector3(1, 1, 1);
	public bool isTrigger;

	internal Vector3 extents {
		get {
			Vector3 extents = Vector3.zero;
			for (int axis = 0; axis < 3; axis++) {
				Vector3 side = Vector3.zero;
				side[axis] = size[axis] / 2;
				side = transform.rotation * side;
				extents += new Vector3(Math.Abs(side.x), Math.Abs(side.y), Math.Abs(side.z));
			}
			return extents;
		}
	}

	/// <summary>
	/// Tests the axis-aligned bounds of both turned boxes, a looser test than Unity's exact one.
	/// </summary>
	internal bool Overlaps(Collider other) {
		Vector3 gap = transform.position - other.transform.position, reach = extents + other.extents;
		return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
	}

	internal bool Hit(Vector3 origin, Vector3 direction, float distance) {
		Vector3 centre = transform.position, extents = this.extents;
		float near = 0, far = distance;
		bool startsInside = true;
		for (int axis = 0; axis < 3; axis++) {
			float low = centre[axis] - extents[axis], high = centre[axis] + extents[axis];
			startsInside &= origin[axis] > low && origin[axis] < high;
			float first = (low - origin[axis]) / direction[axis], second = (high - origin[axis]) / direction[axis];
			near = Math.Max(near, Math.Min(first, second));
			far = Math.Min(far, Math.Max(first, second));
		}
		return !startsInside && near <= far;
	}
}

public static class Physics {
	internal static IEnumerable<Collider> Colliders() => Scene.Objects().SelectMany(o => o.components).OfType<Collider>();

	// Triggers don't stop a ray, nor a box it starts in.
	public static bool Raycast(Vector3 origin, Vector3 direction, float distance) =>
		Colliders().Any(c => !c.isTrigger && c.Hit(origin, direction.normalized, distance));
}
