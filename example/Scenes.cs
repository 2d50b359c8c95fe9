// The firework and race scenes as a scene file would hold them: objects, components, fields and prefabs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles to the built race, which Program reads and drives.
/// </summary>
public class Track {
	public RaceManager manager;
	public Car player;
	public List<Car> opponents = new();
	public Waypoint[] waypoints = new Waypoint[8];
	public CarCamera camera;
}

public static class Scenes {
	/// <summary>
	/// The parent is set after the position, and the parent setter keeps the world position, so the
	/// given position is a world position either way.
	/// </summary>
	public static GameObject Make(string name, Vector3 position, Transform parent = null) {
		GameObject made = new GameObject(name);
		made.transform.position = position;
		if (parent) made.transform.parent = parent;
		return made;
	}

	/// <summary>
	/// Gives the new object a box Collider with the given size and trigger flag, then adds a T
	/// after it and returns that T.
	/// </summary>
	public static T Box<T>(string name, Vector3 position, Quaternion rotation, Vector3 size, bool trigger) where T : Component {
		GameObject made = Make(name, position);
		made.transform.rotation = rotation;
		Collider box = made.AddComponent<Collider>();
		box.size = size;
		box.isTrigger = trigger;
		return made.AddComponent<T>();
	}

	/// <summary>
	/// Builds the explosion and shell prefabs, a tagged sky light and a shooter with three barrels,
	/// and returns the shooter's FireworksShooter.
	/// </summary>
	public static FireworksShooter Fireworks() {
		GameObject explosion = Scene.Prefab("Explosion");
		// With emit false, this emitter makes no steady stream of its own.
		explosion.AddComponent<ParticleEmitter>().emit = false;
		EmitRingOfExpandingParticles ring = explosion.AddComponent<EmitRingOfExpandingParticles>();
		ring.amount = new Range(12, 12);
		ring.magnitudeOfExpansion = new Range(4, 6);
		ring.size = new Range(0.2f, 0.4f);
		ring.energy = new Range(0.5f, 0.5f);
		ring.color = new Color(1, 0.6f, 0.1f);
		explosion.AddComponent<DestroyAfterDelay>().delay = 4;
		GameObject smoke = Make("Smoke", Vector3.zero, explosion.transform);
		smoke.AddComponent<ParticleEmitter>();
		smoke.AddComponent<UnparentAtStart>();
		smoke.AddComponent<StopEmittingParticleAfterDelay>();
		smoke.AddComponent<DestroyAfterDelay>().delay = 3;

		GameObject shell = Scene.Prefab("Shell");
		InitialVelocity launch = shell.AddComponent<InitialVelocity>();
		launch.initialVelocity = new Vector3(0, 18, 0);
		launch.translationalMagnitudeRandomizationPercentage = 10;
		RandomRotationAtStart tilt = shell.AddComponent<RandomRotationAtStart>();
		tilt.axisToRandomize = RandomRotationAtStart.Axises.XZ;
		tilt.randomizationAmount = 0.1f;
		InstantiateSetOfRandomAfterDelay burst = shell.AddComponent<InstantiateSetOfRandomAfterDelay>();
		burst.delay = new Range(1.5f, 2);
		burst.amount = new Range(1, 1);
		burst.prefabs = new[] { explosion };
		burst.allAtOnce = burst.triggerLight = burst.broadcastToggleOffEffect = true;
		DestroyAfterDelay end = shell.AddComponent<DestroyAfterDelay>();
		end.delay = 2.5f;
		end.detachChildren = true;
		GameObject trail = Make("Trail", Vector3.zero, shell.transform);
		trail.AddComponent<ParticleEmitter>();
		trail.AddComponent<EffectToggleActiveParticleReceiver>();
		trail.AddComponent<DestroyAfterDelay>().delay = 4;

		GameObject sky = Make("Sky light", new Vector3(0, 30, 0));
		sky.tag = "FireworkLight";
		// FireworkLight requires a Light, so AddComponent adds a Light first; Program reports the
		// object as lit from that Light's intensity.
		sky.AddComponent<FireworkLight>();

		GameObject shooter = Make("Shooter", Vector3.zero);
		// Barrels at x = -3, 0 and 3, tilted 10, 0 and -10 degrees about z, so the two outer ones
		// lean outward.
		for (int i = -1; i <= 1; i++)
			Make("Barrel", new Vector3(i * 3, 0, 0), shooter.transform).transform.rotation = Quaternion.Euler(0, 0, -10 * i);
		FireworksShooter fireworks = shooter.AddComponent<FireworksShooter>();
		fireworks.prefabs = new[] { shell };
		fireworks.delayBetweenBurst = new Range(0.5f, 1);
		fireworks.amountPerBurst = new Range(3, 3);
		return fireworks;
	}

	// Waypoint i of a ring of eight, driven round clockwise seen from above.
	public static Vector3 Around(int i) {
		// Radius 40 on the ground plane: i = 0 gives (40, 0, 0) and i = 2 gives (0, 0, -40). Any
		// integer works, since 8 wraps back to 0.
		float angle = -i * 45 * Mathf.Deg2Rad;
		return new Vector3(40 * (float)System.Math.Cos(angle), 0, 40 * (float)System.Math.Sin(angle));
	}

	/// <summary>
	/// Faces from waypoint i toward i + 1; for i = 7 that is Around(8), the same point as
	/// Around(0).
	/// </summary>
	public static Quaternion Along(int i) => Quaternion.LookRotation(Around(i + 1) - Around(i), Vector3.up);

	// The finish line stands just past the StartWaypoint, and the cars just past the finish line.
	public static Track Race(int opponents) {
		Track track = new Track();
		Make("Terrain", Vector3.zero).AddComponent<Terrain>();
		GameObject view = Make("Main Camera", new Vector3(40, 5, 10));
		view.tag = "MainCamera";
		view.AddComponent<Camera>();
		track.camera = view.AddComponent<CarCamera>();
		for (int i = 0; i < 8; i++) {
			// Each gate faces along the chord from its previous neighbour to its next one; an
			// index of -1 is fine for Around.
			Quaternion across = Quaternion.LookRotation(Around(i + 1) - Around(i - 1), Vector3.up);
			track.waypoints[i] = Box<Waypoint>("Waypoint " + i, Around(i), across, new Vector3(10, 4, 1), true);
		}
		// Closes the ring: RaceManager.Start follows next until it is back at the start, so an
		// open chain would throw on a null next.
		for (int i = 0; i < 8; i++) track.waypoints[i].next = track.waypoints[(i + 1) % 8];
		// RaceManager.Start finds the start by this tag.
		track.waypoints[0].gameObject.tag = "StartWaypoint";
		track.waypoints[3].startOfHelper = true;
		track.waypoints[4].helper = true;
		Transform start = track.waypoints[0].transform;
		// Two units past waypoint 0 along its facing.
		Box<FinishLine>("Finish line", start.position + start.forward * 2, start.rotation, new Vector3(10, 4, 1), true);

		HappyPeople happyPeople = Scene.Prefab("HappyPeople").AddComponent<HappyPeople>();
		Fireball fireball = Scene.Prefab("Fireball").AddComponent<Fireball>();
		Shield shield = Scene.Prefab("Shield").AddComponent<Shield>();
		Boost boost = Scene.Prefab("Boost").AddComponent<Boost>();
		for (int i = 0; i <= opponents; i++) {
			// Four units past the start, half a unit up, and spread sideways by 2i - 3: with three
			// opponents, the offsets are -3, -1, 1 and 3.
			Vector3 place = start.position + start.forward * 4 + start.right * (2 * i - 3) + Vector3.up * 0.5f;
			// Box puts the Rigidbody in first, so Car's required Rigidbody is already present and
			// no second one is added.
			Car car = Box<Rigidbody>(i == 0 ? "Player" : "Kart " + i, place, start.rotation, new Vector3(0.6f, 0.6f, 0.6f), false).gameObject.AddComponent<Car>();
			// Only car 0 gets no input from Car.FixedUpdate's call to CarAI.Drive.
			car.playerControl = i == 0;
			car.happyPeoplePrefab = happyPeople;
			car.carCamera = track.camera;
			CarAI driver = car.gameObject.AddComponent<CarAI>();
			driver.fireballPrefab = fireball;
			driver.shieldPrefab = shield;
			driver.boostPrefab = boost;
			// The muzzle sits one unit ahead of the car and moves with it as a child.
			driver.fireballSpawnLocation = Make("Muzzle", place + start.forward, car.transform).transform;
			Make("Shadow", place, car.transform).AddComponent<Shadow>();
			if (i == 0) track.player = car; else track.opponents.Add(car);
		}
		// The camera and the race manager are wired to the player only after all the cars exist.
		track.camera.target = track.player.transform;
		track.manager = Make("Race manager", Vector3.zero).AddComponent<RaceManager>();
		track.manager.playerCar = track.player;
		return track;
	}
}
