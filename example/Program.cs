// Runs the firework and race scenes on the engine's stand-in and prints what happens, with the simulated
// time. Besides the engine it plays only the scene's other senders and the player's hands.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Each live object mapped to the facts it had at the last Watch; Run keeps the old map and
	/// compares it with a fresh one after every step.
	/// </summary>
	static Dictionary<GameObject, HashSet<string>> seen;

	public static void Main() {
		// A fixed seed, so the random draws repeat from run to run.
		UnityEngine.Random.InitState(3);
		Console.WriteLine("Fireworks");
		GameObject shooter = Scenes.Fireworks().gameObject;
		// The baseline is taken once the scene is built, so the first step reports only what
		// changes from here on, not the whole scene as new.
		Watch();
		shooter.SendMessage("Toggle", true);
		Action countRings = () => {
			// Rounding the time over the step length gives the step count, so rings are counted on
			// every fiftieth step only.
			if (Math.Round(Time.time / Scene.step) % 50 != 0) return;
			// FindObjectsOfType gives plain Objects, hence the cast before each ring's
			// particleEmitter can be reached.
			var rings = UnityEngine.Object.FindObjectsOfType(typeof(EmitRingOfExpandingParticles)).Cast<Component>();
			Print($"particles in explosion rings: {rings.Sum(r => r.particleEmitter.particleCount)}");
		};
		// Three seconds with Toggle on, then Toggle off and one SendBurst by hand, then six more
		// seconds.
		Run(3, countRings);
		shooter.SendMessage("Toggle", false);
		shooter.SendMessage("SendBurst");
		Run(6, countRings);

		Scene.Reset();
		Console.WriteLine("\nRace");
		TerrainPerformanceStatic.opponentShadowsOn = false;
		Track track = Scenes.Race(3);
		// A solid box, not a trigger, at (9, 1, -38), beside waypoint 2 at (0, 0, -40).
		Scenes.Box<Collider>("Barrier", Scenes.Around(2) + new Vector3(9, 1, 2), Quaternion.identity, new Vector3(1, 2, 16), false);
		Scenes.Box<KillZone>("Kill zone", (Scenes.Around(4) + Scenes.Around(5)) * 0.5f, Scenes.Along(4), new Vector3(10, 4, 1), true);
		Transform player = track.player.transform;
		// Three units ahead of the player on its heading, so it is reached almost at once; its
		// type stays the default, Attack.
		Powerup attack = Scenes.Box<Powerup>("Powerup", player.position + player.forward * 3, player.rotation, new Vector3(2, 2, 2), true);
		Powerup boost = Scenes.Box<Powerup>("Powerup", Scenes.Around(1), Scenes.Along(1), new Vector3(10, 4, 1), true);
		boost.type = PowerupType.Boost;
		Coin coin = Scenes.Box<Coin>("Coin", Scenes.Around(6), Scenes.Along(6), new Vector3(10, 4, 1), true);
		coin.gameObject.AddComponent<Rotate>().rotation = new Vector3(0, 90, 0);
		// One chained assignment gives all three pickups the same clip.
		coin.pickupSound = attack.pickupSound = boost.pickupSound = new AudioClip();
		// Car.FixedUpdate drives only cars without playerControl, so the player's CarAI is driven
		// here instead, as the player's hands.
		CarAI hands = track.player.GetComponent<CarAI>();
		Watch();
		// One step per Run call. The end starts at 60 s; once the race is over, the lambda moves
		// the loop's own end variable, once only, to four seconds later, so the aftermath still
		// prints.
		for (float end = 60; Time.time < end; ) Run(Scene.step, () => {
			hands.Drive();
			if (track.player.heldPowerup != PowerupType.None) hands.ActivatePowerup();
			int frame = (int)Math.Round(Time.time / Scene.step);
			if (frame == 50) {
				hands.OnDrawGizmosSelected();
				Print($"the player's car selected: a line from {Gizmos.lines[0].from} to {Gizmos.lines[0].to}, green {Gizmos.lines[0].color.g}");
			}
			if (frame % 150 == 0) {
				foreach (Car car in track.opponents.Prepend(track.player))
					Print($"{car.name}: lapPosition {car.lapPosition:F0}, cheating {car.cheating:F2}");
				// A picked-up coin is destroyed and then tests false, so this line stops printing
				// after the pickup.
				if (coin) Print($"the coin has turned to {coin.transform.eulerAngles.y:F0}°");
			}
			if (track.manager.raceOver && end == 60) end = Time.time + 4;
		});
	}

	// After each step, prints the objects that appear or go and the facts of them that change.
	static void Run(float seconds, Action afterStep) {
		// afterStep runs as the loop's increment, after each step's report; the 0.001 slack stops
		// float drift in Time.time from adding one extra step at the end.
		for (float end = Time.time + seconds; Time.time < end - 0.001f; afterStep()) {
			Scene.Step();
			var before = seen;
			Watch();
			foreach (var (thing, facts) in seen) {
				// Known objects list facts gained with + and lost with -, so an unchanged object
				// gives an empty string and is skipped; new objects list all their facts.
				string change = before.TryGetValue(thing, out var had)
					? string.Join(" ", facts.Except(had).Select(f => "+" + f).Concat(had.Except(facts).Select(f => "-" + f)))
					: "appears: " + string.Join(" ", facts);
				if (change != "") Print($"{thing.name} {change}");
			}
			foreach (GameObject gone in before.Keys.Where(o => !seen.ContainsKey(o))) Print($"{gone.name} is destroyed");
		}
	}

	static void Print(string text) => Console.WriteLine($"{Time.time,6:F2}s  {text}");

	static void Watch() => seen = Scene.Objects().ToDictionary(o => o, Facts);

	static HashSet<string> Facts(GameObject thing) {
		// The first component is skipped because it is the Transform that each GameObject is
		// created with.
		HashSet<string> facts = new HashSet<string>(thing.GetComponents<Component>().Skip(1).Select(c => c.GetType().Name));
		if (thing.transform.parent) facts.Add("in " + thing.transform.parent.name);
		// The == true turns a missing emitter's null into false.
		if (thing.GetComponent<ParticleEmitter>()?.emit == true) facts.Add("emitting");
		// A missing Light gives a null intensity, and comparing null with > gives false.
		if (thing.GetComponent<Light>()?.intensity > 0) facts.Add("lit");
		CarAI driver = thing.GetComponent<CarAI>();
		if (!driver) return facts;
		Car car = driver.GetComponent<Car>();
		if (driver.finishedPlace > 0) facts.Add("place " + driver.finishedPlace);
		if (driver.respawning) facts.Add("respawning");
		if (car.heldPowerup != PowerupType.None) facts.Add("holding " + car.heldPowerup);
		if (car.motorInput < 0) facts.Add("reversing");
		if (car.brake) facts.Add("braking");
		return facts;
	}
}
