// One test a job of the scripts, then the rules they rest on, run on the example's scenes.
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// xUnit makes a new instance for every test, so the constructor runs before each one: it empties
/// the static scene lists and played sounds, fixes the random seed and turns opponent shadows on.
/// Scripts get Start inside the first Step, when Time.time is already 0.02, so a delay counted from
/// there ends one step past its round number; several checks fall on either side of that.
/// </summary>
public class GameTests {
	public GameTests() {
		Scene.Reset();
		Random.InitState(1);
		TerrainPerformanceStatic.opponentShadowsOn = true;
	}

	/// <summary>
	/// Counts by exact name over the roots and all their descendants. Copies carry the "(Clone)"
	/// suffix that Scene.Copy adds, so "Shell(Clone)" counts only instantiated shells, never the
	/// prefab held outside the scene.
	/// </summary>
	static int Count(string name) => Scene.Objects().Count(o => o.name == name);

	static CarAI Driver(Car car) => car.GetComponent<CarAI>();

	// The example's shell, held at (5, 0, 0), with its explosions 1 s after start or each 1 to 2 s after.
	static GameObject Shell(int amount, bool allAtOnce) {
		var prefab = Scenes.Fireworks().prefabs[0];
		var burst = prefab.GetComponent<InstantiateSetOfRandomAfterDelay>();
		burst.delay = new Range(1, allAtOnce ? 1 : 2);
		burst.amount = new Range(amount, amount);
		burst.allAtOnce = allAtOnce;
		// Kinematic so the shell stays where it is placed and the explosions' x can be checked
		// against 5.
		prefab.GetComponent<Rigidbody>().isKinematic = true;
		return (GameObject)Object.Instantiate(prefab, new Vector3(5, 0, 0), Quaternion.identity);
	}

	// A trigger box across the track, the given way past the StartWaypoint.
	static T OnTrack<T>(Track track, float ahead) where T : Component {
		// The box is 10 wide, 4 high and 1 deep and takes the start waypoint's rotation, so it
		// lies across the track `ahead` units along that waypoint's forward.
		var start = track.waypoints[0].transform;
		return Scenes.Box<T>(typeof(T).Name, start.position + start.forward * ahead, start.rotation, new Vector3(10, 4, 1), true);
	}

	[Fact]
	public void shooter_fires_until_toggled_off_then_bursts() {
		var shooter = Scenes.Fireworks().gameObject;
		shooter.SendMessage("Toggle", true);
		Scene.Run(1.4f);
		int fired = Count("Shell(Clone)");
		Assert.True(fired > 3);
		// After emission stops, no shell may come in the next 0.4 s: the final count must be
		// exactly the earlier count plus the three of the burst.
		shooter.SendMessage("Toggle", false);
		Scene.Run(0.4f);
		shooter.SendMessage("SendBurst");
		Scene.Run(0.4f);
		Assert.Equal(fired + 3, Count("Shell(Clone)"));
	}

	[Fact]
	public void initial_velocity_turned_by_rotation() {
		var shell = Scenes.Make("Shell", Vector3.zero);
		// Turning 90° about z carries local up (0, 10, 0) onto −x, so the unit velocity's x is −1;
		// a 20% spread keeps the speed within 8 to 12.
		shell.transform.rotation = Quaternion.Euler(0, 0, 90);
		var launch = shell.AddComponent<InitialVelocity>();
		launch.initialVelocity = new Vector3(0, 10, 0);
		launch.translationalMagnitudeRandomizationPercentage = 20;
		Scene.Step();
		var velocity = shell.GetComponent<Rigidbody>().velocity;
		Assert.InRange(velocity.magnitude, 8, 12);
		Assert.Equal(-1, velocity.normalized.x, 2);
		// The component is expected to remove itself once the velocity is set.
		Assert.Null(shell.GetComponent<InitialVelocity>());
	}

	[Fact]
	public void random_rotation_of_chosen_axis_blended() {
		// The prefab is not in the scene, so it never gets Start or Update; Instantiate calls
		// Awake on the copy's scripts and no Step runs, so the rotation must be applied by then.
		var prefab = Scene.Prefab("Thing");
		prefab.transform.eulerAngles = new Vector3(30, 0, 0);
		var random = prefab.AddComponent<RandomRotationAtStart>();
		random.axisToRandomize = RandomRotationAtStart.Axises.Y;
		var turned = ((GameObject)Object.Instantiate(prefab)).transform.eulerAngles;
		Assert.True(turned.y > 1);
		Assert.Equal(30, turned.x, 3);
		// Changed on the prefab after the first copy; Copy carries this public field into the next
		// copy, which then keeps y at 0.
		random.randomizationAmount = 0;
		Assert.Equal(0, ((GameObject)Object.Instantiate(prefab)).transform.eulerAngles.y, 3);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void explosions_after_shared_or_own_delays(bool allAtOnce) {
		var shell = Shell(3, allAtOnce);
		var times = new System.Collections.Generic.HashSet<float>();
		// made holds the count from before each Step, so a rise records that step's time; the
		// HashSet keeps distinct times, so one entry means all three came in one step. Running to
		// 2.1 s covers delays of up to 2 s.
		for (int made = 0; Time.time < 2.1f; made = Count("Explosion(Clone)")) {
			Scene.Step();
			if (Count("Explosion(Clone)") > made) times.Add(Time.time);
		}
		Assert.Equal(new[] { 5f, 5, 5 }, Scene.Objects().Where(o => o.name == "Explosion(Clone)").Select(o => o.transform.position.x));
		Assert.Equal(allAtOnce, times.Count == 1);
		// The shell's only child must have stopped emitting once it has burst.
		Assert.False(shell.transform.Cast<Transform>().Single().particleEmitter.emit);
	}

	[Fact]
	public void toggle_switches_emission() {
		var trail = new GameObject("Trail");
		var emitter = trail.AddComponent<ParticleEmitter>();
		trail.AddComponent<EffectToggleActiveParticleReceiver>();
		trail.SendMessage("Toggle", false);
		Assert.False(emitter.emit);
	}

	[Fact]
	public void ring_particles_evenly_turned() {
		// The explosion is the first prefab of the shell's burst component; changing the prefab's
		// delay reaches the copy through Copy.
		var explosion = Scenes.Fireworks().prefabs[0].GetComponent<InstantiateSetOfRandomAfterDelay>().prefabs[0];
		explosion.GetComponent<EmitRingOfExpandingParticles>().initialDelay = 0.5f;
		var ring = ((GameObject)Object.Instantiate(explosion)).GetComponent<ParticleEmitter>();
		Scene.Run(0.5f);
		Assert.Equal(0, ring.particleCount);
		Scene.Run(0.3f);
		var particles = ring.particles;
		Assert.Equal(2, particles.Length);
		// 0.86603 is cos 30°, so the two particles' directions are 30° apart.
		Assert.Equal(0.86603, Vector3.Dot(particles[0].velocity.normalized, particles[1].velocity.normalized), 4);
	}

	[Fact]
	public void emission_stops_after_delay() {
		var emitter = new GameObject("Smoke").AddComponent<ParticleEmitter>();
		emitter.gameObject.AddComponent<StopEmittingParticleAfterDelay>().delay = 0.5f;
		// At exactly 0.5 s the emitter is still on; one more step past a 0.5 s delay counted from
		// Start turns it off.
		Scene.Run(0.5f);
		Assert.True(emitter.emit);
		Scene.Run(0.1f);
		Assert.False(emitter.emit);
	}

	[Theory, InlineData(true), InlineData(false)]
	public void destroyed_after_delay_detached_children_survive(bool detachChildren) {
		var parent = new GameObject("Parent");
		var child = Scenes.Make("Child", Vector3.zero, parent.transform);
		var destroy = parent.AddComponent<DestroyAfterDelay>();
		destroy.delay = 1;
		destroy.detachChildren = detachChildren;
		// After 1 s the parent still exists and by 1.1 s it is gone; a child survives only when
		// detached first, and the cast reads false once the child is destroyed.
		Scene.Run(1);
		Assert.True(parent);
		Scene.Run(0.1f);
		Assert.False(parent);
		Assert.Equal(detachChildren, (bool)child);
	}

	[Fact]
	public void unparented_in_place() {
		var parent = Scenes.Make("Parent", new Vector3(1, 2, 3));
		parent.transform.rotation = Quaternion.Euler(0, 90, 0);
		// The parent is at (1, 2, 3) and turned 90° about y, so keeping (4, 5, 6) after
		// unparenting shows the world position is held, not the local one.
		var child = Scenes.Make("Child", new Vector3(4, 5, 6), parent.transform);
		child.AddComponent<UnparentAtStart>();
		Scene.Step();
		Assert.Null(child.transform.parent);
		Assert.Equal(0, (child.transform.position - new Vector3(4, 5, 6)).magnitude, 4);
		Assert.Null(child.GetComponent<UnparentAtStart>());
	}

	[Fact]
	public void explosion_flashes_light_which_fades() {
		Shell(1, true);
		var light = GameObject.FindWithTag("FireworkLight").GetComponent<Light>();
		// The single explosion falls near 1 s; the light is still dark then, and 0.22 s later it
		// reads 4.8 as it fades.
		Scene.Run(1);
		Assert.Equal(0, light.intensity);
		Scene.Run(0.22f);
		Assert.Equal(4.8f, light.intensity, 3);
	}

	// The rubber-band both ways against the player at 100, the cheat near the end, and gentle steering at a crawl.
	[Fact]
	public void drives_to_next_waypoint_rubber_bands_and_stops_when_race_over() {
		var track = Scenes.Race(1);
		var kart = track.opponents[0];
		var goal = track.waypoints[1].transform.position;
		// Within 1.5 s the kart must close more than 10 units of the way to waypoint 1.
		float far = (goal - kart.transform.position).magnitude;
		Scene.Run(1.5f);
		Assert.True((goal - kart.transform.position).magnitude < far - 10);
		track.player.lapPosition = 100;
		// cheating is reset to 1 before each Drive, so each expected value is one Drive's change:
		// behind the player (0 against 100) it rises to 1.023, ahead (200) it falls to 0.9925, and
		// at raceLength it is 1.3.
		foreach (float lapPosition in new[] { 0, 200, track.manager.raceLength }) {
			kart.cheating = 1;
			kart.lapPosition = lapPosition;
			Driver(kart).Drive();
			Assert.Equal(lapPosition == 0 ? 1.023f : lapPosition == 200 ? 0.9925f : 1.3f, kart.cheating, 4);
		}
		// A steady crawl turned off the goal eases the wheel over.
		kart.transform.Rotate(Vector3.up * 60);
		kart.rigidbody.velocity = kart.transform.forward;
		Driver(kart).Drive();
		// Zeroed so that the second Drive's output alone is checked against ±0.2.
		kart.steeringInput = 0;
		Driver(kart).Drive();
		Assert.InRange(kart.steeringInput, -0.2f, 0.2f);
		track.manager.raceOver = true;
		// Three seconds (150 steps) after raceOver the kart must be nearly at rest.
		Scene.Run(3);
		Assert.True(kart.rigidbody.velocity.magnitude < 0.1f);
	}

	[Fact]
	public void stuck_on_wall_backs_off() {
		var kart = Scenes.Race(1).opponents[0].transform;
		float start = kart.position.z, back = 0;
		// A 20 wide wall 0.6 ahead of the kart blocks its way.
		Scenes.Make("Wall", kart.position + kart.forward * 0.6f).AddComponent<Collider>().size = new Vector3(20, 4, 0.5f);
		// back keeps the largest rise in z over 75 steps (1.5 s); more than 0.3 is taken as
		// backing off.
		for (int i = 0; i < 75; i++, back = Mathf.Max(back, kart.position.z - start)) Scene.Step();
		Assert.True(back > 0.3f);
	}

	[Fact]
	public void waypoints_and_lap_ignoring_dead_end() {
		var track = Scenes.Race(1);
		var kart = track.opponents[0];
		// An extra waypoint trigger 8 ahead serves as a dead end; after 4 s the last real waypoint
		// must still be waypoints[1]. The kart then gets up to 1500 steps (30 s) to reach the
		// finish line.
		OnTrack<Waypoint>(track, 8);
		Scene.Run(4);
		Assert.Same(track.waypoints[1], Driver(kart).lastRealWaypoint);
		for (int i = 0; i < 1500 && !Driver(kart).didHitFinishLine; i++) Scene.Step();
		Assert.True(track.manager.GetLapPosition(kart) >= track.manager.raceLength);
	}

	[Fact]
	public void kill_zone_respawn_and_slot_freed() {
		var track = Scenes.Race(1);
		var kart = track.opponents[0].transform;
		var at = track.waypoints[1];
		OnTrack<KillZone>(track, 6);
		track.camera.target = kart;
		// With no damping the camera sits exactly at its follow position, so it can be compared
		// with no tolerance.
		track.camera.damping = 0;
		Scene.Run(0.5f);
		for (int i = 0; i < 100 && Driver(track.opponents[0]).respawning; i++) Scene.Step();
		// The kart respawns 0.5 to 0.61 from waypoint 1, facing the next waypoint, with the camera
		// 6 behind it and 3 above.
		Assert.InRange((kart.position - at.transform.position).magnitude, 0.5f, 0.61f);
		Assert.Equal(1, Vector3.Dot(kart.forward, (at.next.transform.position - at.transform.position).normalized), 4);
		Assert.Equal(kart.position - kart.forward * 6 + Vector3.up * 3, track.camera.transform.position);
		// Slot 0 is still held just after the respawn, so the next request gets 1; 0.6 s later
		// slot 0 has been freed and is given out again.
		Assert.Equal(1, at.AquireRespawnOffsetIndex());
		Scene.Run(0.6f);
		Assert.Equal(0, at.AquireRespawnOffsetIndex());
	}

	[Fact]
	public void respawn_after_8_seconds_without_progress() {
		var driver = Driver(Scenes.Race(0).player);
		// With no progress the respawn has not begun at 8 s and has begun by 8.1 s.
		Scene.Run(8);
		Assert.False(driver.respawning);
		Scene.Run(0.1f);
		Assert.True(driver.respawning);
	}

	[Fact]
	public void coin_picked_up_once() {
		// With two opponents and the player, several karts may cross the coin, yet after 1 s it is
		// gone and exactly one sound has played.
		var coin = OnTrack<Coin>(Scenes.Race(2), 7);
		coin.pickupSound = new AudioClip();
		Scene.Run(1);
		Assert.False(coin);
		Assert.Single(AudioSource.played);
	}

	[Fact]
	public void powerup_used_after_wait_kept_while_locked() {
		var track = Scenes.Race(1);
		var kart = track.opponents[0];
		var powerup = OnTrack<Powerup>(track, 7);
		powerup.type = PowerupType.Boost;
		powerup.pickupSound = new AudioClip();
		Scene.Run(0.5f);
		Assert.Equal(PowerupType.Boost, kart.heldPowerup);
		Scene.Run(10);
		// Within 10 s the held boost must have been used, leaving a Boost child under the kart.
		Assert.Contains(kart.transform.Cast<Transform>(), child => child.GetComponent<Boost>());
		kart.heldPowerup = PowerupType.Attack;
		kart.inputLocked = true;
		// Locked input must keep the held powerup.
		Driver(kart).ActivatePowerup();
		Assert.Equal(PowerupType.Attack, kart.heldPowerup);
	}

	[Fact]
	public void places_in_turn_and_player_ends_race() {
		var track = Scenes.Race(2);
		var line = OnTrack<FinishLine>(track, 9);
		for (int i = 0; i < 100; i++) {
			Scene.Step();
			// After 26 steps the player's driver is made to drive each step, so all three karts
			// reach the line; the opponents take places 1 and 2, the player 3.
			if (i > 25) Driver(track.player).Drive();
		}
		var cars = track.opponents.Append(track.player).ToArray();
		Assert.Equal(new[] { 1, 2, 3 }, cars.Select(car => Driver(car).finishedPlace));
		// Finishing of the player must mark the line dead, end the race and set every kart
		// braking.
		Assert.True(line.dead && track.manager.raceOver);
		Assert.All(cars, car => Assert.True(car.brake));
	}

	[Fact]
	public void pickup_sound_at_camera_after_delay() {
		var track = Scenes.Race(0);
		track.camera.damping = 0;
		var driver = Driver(track.player);
		// Scene.StartCoroutine advances a coroutine at once, at time 0; nothing plays by 0.28 s
		// (14 steps) and one sound plays by 0.32 s, at the camera's position.
		driver.StartCoroutine(driver.PlayPickupAfterDelay(new AudioClip()));
		Scene.Run(0.28f);
		Assert.Empty(AudioSource.played);
		Scene.Run(0.04f);
		Assert.Equal(Camera.main.transform.position, Assert.Single(AudioSource.played).transform.position);
	}

	[Fact]
	public void gizmo_line_to_target() {
		var track = Scenes.Race(0);
		var driver = Driver(track.player);
		Scene.Step();
		// Called directly after one Step, it must draw exactly one green line from the player to
		// waypoint 1's offset position.
		driver.OnDrawGizmosSelected();
		Assert.Equal((track.player.transform.position, track.waypoints[1].GetOffsetedPosition(driver.waypointOffset), Color.green), Assert.Single(Gizmos.lines));
	}

	[Fact]
	public void rotate_spins_at_rate() {
		var rotate = new GameObject("Pickup").AddComponent<Rotate>();
		rotate.rotation = new Vector3(0, 90, 0);
		Scene.Step();
		float start = rotate.transform.eulerAngles.y;
		// At 90°/s about y, 0.5 s (25 steps) adds 45°; Repeat wraps the expected angle into 0 to
		// 360 as eulerAngles does.
		Scene.Run(0.5f);
		Assert.Equal(Mathf.Repeat(start + 45, 360), rotate.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void opponent_shadow_removed_after_a_frame() {
		// Set after the constructor has turned shadows on; after the first Step both karts have a
		// shadow, and after the second only the player's child shadow remains.
		TerrainPerformanceStatic.opponentShadowsOn = false;
		var track = Scenes.Race(1);
		Scene.Step();
		Assert.Equal(2, Count("Shadow"));
		Scene.Step();
		Assert.Contains(Assert.Single(Scene.Objects(), o => o.name == "Shadow").transform, track.player.transform.Cast<Transform>());
	}
}
