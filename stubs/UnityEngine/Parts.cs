// A plain stand-in for the Unity engine, which doesn't run here: particles, light, camera, sound and more.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct Particle {
	public Vector3 position, velocity;
	public float size, energy;
	public Color color;
}

public class ParticleEmitter : Component {
	public bool emit = true;
	public float maxEmission = 20;
	public float maxEnergy = 1;
	readonly List<Particle> live = new();
	float owed;

	public int particleCount => live.Count;
	public Particle[] particles => live.ToArray();

	public void Emit(Vector3 position, Vector3 velocity, float size, float energy, Color color) =>
		live.Add(new Particle { position = position, velocity = velocity, size = size, energy = energy, color = color });

	/// <summary>
	/// Emits exactly maxEmission particles a second, still, white and of size 1; Unity's legacy
	/// emitter draws such values from min and max ranges.
	/// </summary>
	internal override void Simulate() {
		for (int i = live.Count - 1; i >= 0; i--) {
			Particle p = live[i];
			p.energy -= Time.deltaTime;
			p.position += p.velocity * Time.deltaTime;
			if (p.energy > 0) live[i] = p; else live.RemoveAt(i);
		}
		if (!emit) return;
		for (owed += maxEmission * Time.deltaTime; owed >= 1; owed--)
			Emit(transform.position, Vector3.zero, 1, maxEnergy, new Color(1, 1, 1));
	}
}

public class Light : Component {
	public float intensity = 1;
}

public class Camera : Component {
	public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
}

public class AudioClip : Object {
	public float length = 1;
}

public class AudioSource : Component {
	public static readonly List<AudioSource> played = new();
	public AudioClip clip;
	public float volume = 1;
	public float pitch = 1;

	public void Play() => played.Add(this);
}

public class Terrain : Component {
	public static Terrain activeTerrain => (Terrain)Object.FindObjectsOfType(typeof(Terrain)).FirstOrDefault();

	/// <summary>
	/// Ignores worldPosition and gives the terrain's own height, as if it were flat; Unity samples
	/// the heightmap there.
	/// </summary>
	public float SampleHeight(Vector3 worldPosition) => transform.position.y;
}

public static class Gizmos {
	public static Color color;
	public static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new();

	public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to, color));
}

public static class Debug {
	public static void Log(object message, Object context = null) => Console.WriteLine($"{Time.time,6:F2}s  {message}");
	public static void LogWarning(object message) => Log(message);
}

public class WaitForSeconds {
	public readonly float seconds;

	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class RequireComponent : Attribute {
	public readonly Type type;

	public RequireComponent(Type type) { this.type = type; }
}

public class HideInInspector : Attribute { }

public class ContextMenu : Attribute {
	public ContextMenu(string itemName) { }
}
