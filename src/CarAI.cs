using UnityEngine;
using System.Collections;

[System.Serializable]
public class CarAI : MonoBehaviour {

	Waypoint nextWaypoint;
	Waypoint lastWaypoint;

	//where our car goes
	public Waypoint lastRealWaypoint;
	public Waypoint nextRealWaypoint;
	public float waypointOffset = 0;
	float waypointDrift = 0.33f;
	
	public Fireball fireballPrefab;
	public Transform fireballSpawnLocation;
	
	public Boost boostPrefab;
	public Shield shieldPrefab;
	

	Car car;
	
	float respawnHeight = 0.5f;
	
	[HideInInspector]
	public bool didHitFinishLine = false;
	[HideInInspector]
	public int finishedPlace = 0;
	
	bool gettingHelp = false;
	
	//if our position doesn't make a milestone for X seconds, the character will be respawned
	float goalLapPosition = -1;
	float lapPositionInterval = 50f; //how far ahead a position we're locked into
	float timeBetweenLapPositionIntervals = 8.0f; //seconds
	float noMoveTimer = 0f;
	
	//respawning through being stuck (colliding like crazy, but not moving too much)
	Vector3 lastVelocity = Vector3.zero;
	float reverseTimer = 0.0f;
	bool wasReversing = false;
	float backupDistance = 0.5f;
	float timeToReverse = 0.5f;
	float forwardTimer = 0.0f;
	bool wasForwards = false;
	float timerUntilReverseSteeringAgain = 0f;
	bool wasTryingToReverseSteer = false;
	[HideInInspector]
	public bool respawning = false;
	
	//caching reference
	Transform myTransform;
	Rigidbody myRigidbody;
	public void Awake(){
		myTransform = transform;
		myRigidbody = rigidbody;
		car = (Car)GetComponent(typeof(Car));
	}
	
	// Use this for initialization
	public void Start () {
		
		GameObject startWaypoint = GameObject.FindWithTag("StartWaypoint");
		if(!startWaypoint){
			Debug.LogWarning("No StartWaypoint defined.  Turning off CarAI");
			return;
		}
		
		lastWaypoint = (Waypoint)startWaypoint.GetComponent(typeof(Waypoint));
		lastRealWaypoint = lastWaypoint;
		
		nextWaypoint = lastWaypoint.next;
		nextRealWaypoint = nextWaypoint;
		waypointOffset = Random.Range(-1f,1f);

		
	}
	
	public void Drive () {
		
		//if the race is over for us, don't do anything
		if (
			nextWaypoint == null
			|| RaceManager.Instance().raceOver
			|| didHitFinishLine
			) {
			car.steeringInput = 0;
			car.motorInput = 0;
			//this is so they gradually stop instead of skitter along
			car.brake = true;
			
			// A finished opponent gets a huge lapPosition so it stays ranked ahead of anyone still
			// racing.
			if(!car.playerControl) car.lapPosition = 1000000; //so that players can be behind you when you're done
			return;	
		}
		
		//do this here because finish line could be right after something, as the PlayMaker intro goes through the course
		if (nextWaypoint == lastWaypoint && nextWaypoint.next){
			nextWaypoint = nextWaypoint.next;
		}
		
		//we need to take action if our race position is off by N position
		//	where N is pretty large, but not that large
		float playerLapPosition = RaceManager.Instance().playerCar.lapPosition;
		float yourLapPosition = car.lapPosition;
		//cheat if at the end
		if (yourLapPosition > RaceManager.Instance().raceLength*0.9f){
			car.cheating = 1.3f;
		}
		//if the player is ahead of you... cheat
		else if (yourLapPosition < playerLapPosition){
			// The gap maps 0 to -200 onto a multiplier of 1.3 to 3, eased in by Time.deltaTime; a
			// player 100 ahead targets about 2.15.
			car.cheating = Mathf.Lerp(
				car.cheating,
				Mathf.Lerp(1.3f, 3f, Mathf.InverseLerp(0,-200, yourLapPosition - playerLapPosition)),
				Time.deltaTime
			);
		}
		//if you're ahead of the player... slow the F down
		else{
			// A lead of 0 to 200 over the player maps to 1 down to 0.25; leading by 100 targets
			// 0.625.
			car.cheating = Mathf.Lerp(
				car.cheating,
				Mathf.Lerp(1f, 0.25f, Mathf.InverseLerp(0,200, yourLapPosition - playerLapPosition)),
				Time.deltaTime
			);
		}
		
		
		//break down the accelerator/steering amounts
		Vector3 carPosition = myTransform.position;
		Vector3 goalPosition = nextWaypoint.GetOffsetedPosition(waypointOffset);
		Vector3 localPosition = myTransform.InverseTransformDirection(goalPosition - carPosition);
		
		//first, some basic inputs
		float steer = localPosition.x;
		float motor = localPosition.z;
		
		
		// Velocity is extrapolated by ten frames' worth of its last change, so a sudden stop from
		// a collision reads as stalled before the car has fully halted.
		Vector3 localVelocity = myTransform.InverseTransformDirection(myRigidbody.velocity + (myRigidbody.velocity - lastVelocity) * 10f);
		lastVelocity = myRigidbody.velocity;
		
		// Only counts as stuck when the car wants to go forward yet is barely moving forward; the
		// timer grows only while a wall is within backupDistance ahead.
		if (localVelocity.z < 0.5f && motor > 0.01f){
			//we need to backoff, and fast; add to the timer based on the distance behind
			
			
			//do raycast to see if we're close to a wall as well
			Vector3 forward = myTransform.forward;
			forward.y = 0;
			if (Physics.Raycast(myTransform.position + Vector3.up*0.02f, forward, backupDistance)){
				reverseTimer += Time.deltaTime;
			}
			else{
				//quickly remove the reverse timer
				reverseTimer = Mathf.Max(reverseTimer - Time.deltaTime*2f, 0);
			}
			
			wasReversing = true;
		}
		else{
			//quickly remove the reverse timer when not reversing
			reverseTimer = Mathf.Max(reverseTimer - Time.deltaTime, 0);
			wasReversing = false;
		}
		
		// Mirror of the forward check, for a car trying to reverse while a wall sits behind it.
		if (localVelocity.z > -0.2f && motor < -0.01f){
			Vector3 backward = myTransform.forward * -1f;
			backward.y = 0;
			if (Physics.Raycast(myTransform.position + Vector3.up*0.02f, backward, backupDistance)){
				forwardTimer += Time.deltaTime;
			}
			else{
				//quickly remove the reverse timer
				forwardTimer = Mathf.Max(forwardTimer - Time.deltaTime*2f, 0);
			}

			wasForwards = true;
		}
		else{
			//quickly remove the reverse timer when not reversing
			forwardTimer = Mathf.Max(forwardTimer - Time.deltaTime, 0);
			wasForwards = false;
		}
		
		
			
		//dampen steering based off of large movements in collisions
		float steerSpeed = 5f;
		// Large forward or backward speed lets steering snap to the target almost instantly.
		if (Mathf.Abs(localVelocity.z) > 2f) steerSpeed = 1000f;
			
			
		//clamp dem inputs
		
		motor = Mathf.Clamp(motor, -1, 1);
			
		timerUntilReverseSteeringAgain -= Time.deltaTime;
		if (motor < -0.5f && localVelocity.z < 5f){
			//reverse stearing sign
			if (wasTryingToReverseSteer || timerUntilReverseSteeringAgain < 0f){
				steer = Mathf.Sign(steer)*-1;
				steerSpeed = 1f;
				wasTryingToReverseSteer = true;
				timerUntilReverseSteeringAgain = 0.5f;
			}
		}
		else{
			wasTryingToReverseSteer = false;
		}
		// Keeps the steering flipped for the rest of the 0.5 second window after a reverse-steer
		// starts, even once motor turns positive again.
		if (timerUntilReverseSteeringAgain > 0f && timerUntilReverseSteeringAgain < 0.5f){
			steer = Mathf.Sign(steer)*-1;
			steerSpeed = 1f;	
		}
		
		
		// Enforces at least half throttle in whichever direction motor points; a motor of exactly
		// zero gets half forward, as Mathf.Sign(0) is 1.
		if (Mathf.Abs(motor) < 0.5f) motor = Mathf.Sign(motor) * 0.5f;	
		
		
		// Time.time repeating over 3 seconds splits escape attempts: reversing only in the first
		// 1.5 seconds, forward pushing only in the last, so both timers can never fire together.
		if (reverseTimer > timeToReverse
			&& !car.inputLocked
			&& Mathf.Repeat(Time.time, 3f) < 1.5f
			){
			steer = Mathf.Sign(steer)*-1;
			steerSpeed = 5f;
			motor = -1;
		}
		if (forwardTimer > timeToReverse
			&& !car.inputLocked
			&& Mathf.Repeat(Time.time, 3f) > 1.5f
			){
			steer = Mathf.Sign(steer);
			steerSpeed = 5f;
			motor = 1f;			
		}
		
		//if we're upside down, go nowhere
		float upwardness = Vector3.Dot(myTransform.forward, Vector3.up);
		// Nose pointing more than halfway downward cuts the motor.
		if (upwardness < -0.5f) motor = 0;
		
		
	
		//put it into effect!
		steer = Mathf.Clamp(steer, -1, 1);
		car.steeringInput = Mathf.Lerp(car.steeringInput, steer, Time.deltaTime * steerSpeed);
		car.motorInput = motor;
	}
	
	
	
	public void OnDrawGizmosSelected () {
		if (nextWaypoint) {
			Gizmos.color = Color.green;
			Vector3 target = nextWaypoint.GetOffsetedPosition(waypointOffset);
			Gizmos.DrawLine(transform.position, target);
		}
	}
	
	//Important bit so the car knows what to do about nextWaypoint
	public void OnTriggerEnter (Collider other) {
		
		Waypoint otherWaypoint = (Waypoint)other.GetComponent(typeof(Waypoint));
		
		// Waypoints are ignored while dead or respawning, and so is a waypoint with no next, so
		// progress can't jump during a respawn.
		if(!car.dead && !respawning && otherWaypoint && otherWaypoint.next != null) {
					
			if (gettingHelp && !otherWaypoint.helper) {
				gettingHelp = false;
			}
			if (otherWaypoint.startOfHelper) {
				gettingHelp = true;
			}
			
			waypointOffset = Mathf.Clamp(waypointOffset + Random.Range(-1f * waypointDrift, waypointDrift), -1f,1f);
			
			lastWaypoint = otherWaypoint; 
			nextWaypoint = otherWaypoint.next; 
			

			//properly progress the realWaypoints, true dat
			if (!otherWaypoint.helper) {
				lastRealWaypoint = nextRealWaypoint;
				nextRealWaypoint = nextWaypoint;
			}
			
			if (otherWaypoint.tag == "StartWaypoint") {
				RaceManager.Instance().DidLap(car);
			}
		}
				
		
		// Any waypoint collider stops here, even one rejected above, so it is never checked as a
		// kill zone, pickup or finish line.
		if (otherWaypoint) return;
		
		//KILL ZONE - respawn!
		KillZone killZone = (KillZone)other.GetComponent(typeof(KillZone));
		if (killZone) {
			StartCoroutine(Respawn());
			return;
		}
		
		//COIN - pick me up!
		Coin coin = (Coin)other.GetComponent(typeof(Coin));
		if (coin && !coin.dead) {
			coin.OnPickedUp(car);
			coin.dead = true;
			return;
		}
		//POWERUP - pick me up!
		Powerup powerup = (Powerup)other.GetComponent(typeof(Powerup));
		if (powerup && !powerup.dead) {
			powerup.OnPickedUp(car);
			powerup.dead = true;
			
			StartCoroutine(ReceivedPowerup());
			return;
		}
		
		//FINISH LINE - GOOD JOB!
		FinishLine finishLine = (FinishLine)other.GetComponent(typeof(FinishLine));
		if (finishLine){
			// The place is taken only on the first finish-line hit, so later touches don't claim
			// another place.
			if (!didHitFinishLine) {
				finishedPlace = RaceManager.Instance().DidFinishGetPlace();
			}
			didHitFinishLine = true;
		}
		
		// Only the player's car triggers the finish sequence, and marking the line dead runs it
		// once.
		if (finishLine && !finishLine.dead && RaceManager.Instance().playerCar == car){
			finishLine.dead = true;
			RaceManager.Instance().StartCoroutine(RaceManager.Instance().PlayerCrossedFinishLine());
		}
	}
	
	public IEnumerator PlayPickupAfterDelay(AudioClip clip) {
		
		yield return new WaitForSeconds(0.3f);
		
		if(Camera.main)
		{
			AudioSourcex.PlayClipAtTransform(clip, Camera.main.transform, 1.0f, 1.0f);
		}
	}
	
	public void Update() {
		if (!RaceManager.Instance().running) return;
			
		
		
		//if you're stopped for a little while, then you're probably stuck; respawn for that
		if(!car.dead && !respawning && !didHitFinishLine) {
			noMoveTimer += Time.deltaTime;
			// Each time lapPosition reaches the goal, the goal moves 50 further and the timer
			// resets; failing that for 8 seconds respawns the car.
			if (car.lapPosition >= goalLapPosition){
				goalLapPosition = car.lapPosition + lapPositionInterval;
				noMoveTimer = 0f;
			}
			if (noMoveTimer > timeBetweenLapPositionIntervals){
				noMoveTimer = 0f;
				StartCoroutine(Respawn());
			}
		}
		else{
			noMoveTimer = 0f;
		}
	
		// Keeps the two real waypoints distinct once they coincide.
		if (lastRealWaypoint == nextRealWaypoint 
				&& nextRealWaypoint != null
				&& nextRealWaypoint.next != null) nextRealWaypoint = nextRealWaypoint.next;
	}
	
	[ContextMenu ("Respawn")]
	public IEnumerator Respawn () {
		
		// Guarded so overlapping triggers start only one respawn; the early exits below leave
		// respawning set true.
		if (!respawning && !didHitFinishLine){
			respawning = true;
			
			
			if (nextWaypoint == null){ Debugx.Log("Couldn't respawn because nextWaypoint == null", gameObject); yield break;}
			if (lastWaypoint == null){ Debugx.Log("Couldn't respawn because lastWaypoint == null", gameObject); yield break;}
			if (myRigidbody.isKinematic) { Debugx.Log("Couldn't respawn because kinematic", gameObject); yield break;}
			
			if (nextWaypoint == null) yield break;
			if (lastWaypoint == null) yield break;
			
			
			if (nextWaypoint.next != null) {
				lastWaypoint = nextWaypoint;
				nextWaypoint = nextWaypoint.next;
			}
		
			HappyPeople rzPeople = (HappyPeople)Instantiate(car.happyPeoplePrefab);
			rzPeople.car = car;
				
			// Spawns at the midpoint of the waypoint's edges, then steps back along its forward
			// axis by offsetIndex times respawnSpacing so several cars don't overlap.
			Vector3 respawnPosition = lastWaypoint.LeftEdge() * 0.5f + lastWaypoint.RightEdge() * 0.5f;
			int offsetIndex = lastWaypoint.AquireRespawnOffsetIndex();
			Vector3 spawnLine = lastWaypoint.transform.forward * -1f;
			float respawnSpacing = RaceManager.Instance().respawnSpacing;
			respawnPosition += offsetIndex * respawnSpacing * spawnLine;
			
			respawnPosition.y = Terrain.activeTerrain.SampleHeight(respawnPosition);
				
			rzPeople.carRespawnPosition = respawnPosition
				+ Vector3.up * (lastWaypoint.spawnOffset + respawnHeight + Random.Range(0f, 0.1f));
			rzPeople.carRespawnRotation = Quaternion.LookRotation(nextWaypoint.transform.position - lastWaypoint.transform.position, Vector3.up);
			
			car.motorTorque = 0.0f;
			car.motorAccel = 0.0f;
			car.motorSpeed = 0.0f;
			car.steeringAngle = 0.0f;
			
			car.dead = false;
		
			noMoveTimer = 0f;
		
			//restore health after killling
			car.health = car.maxHealth;
		
			//lock input afterwards
			car.inputLocked = true;
			
			
			// Health is forced to max every frame until the respawn effect reports done, so
			// nothing can kill the car mid-respawn.
			while (!rzPeople.done) {
				car.health = car.maxHealth; //keep it working
				yield return null;
			}
			
			
			//reset our timers
			car.lapPosition = RaceManager.Instance().GetLapPosition(car);
			goalLapPosition = car.lapPosition + lapPositionInterval;

			
			//unlock input afterwards
			car.inputLocked = false;
			
			//unset stuff
	    	respawning = false;
			// The offset slot is freed only after a delay so another car respawning at once
			// doesn't land on this one.
			lastWaypoint.StartCoroutine(lastWaypoint.ReleaseRespawnOffsetIndexAfterDelay(offsetIndex, 0.5f));
			
			
			if (car.carCamera.target == myTransform) 
				car.carCamera.Snap();
				
			yield break;
		}
	}
	
	/// <summary>
	/// Only computer cars use a powerup automatically, after up to 10 seconds, waiting while dead.
	/// </summary>
	public IEnumerator ReceivedPowerup() {
		//pause, then use the powerup
		if (!car.playerControl){
			yield return new WaitForSeconds(Random.Range(0f, 10f));
			while(car.dead){
				yield return new WaitForSeconds(Random.Range(0f, 3f));
			}
			
			ActivatePowerup();
		}
	}
	
	public void ActivatePowerup () {
		// Skipped while input is locked or the race is over; the held powerup is then kept.
		if (car.inputLocked || RaceManager.Instance().raceOver) return;
		
		PowerupType cur = car.heldPowerup;
		
		//each spawns the object in a different manner, even if THAT manner is nothing
		if (cur == PowerupType.Attack){
			//ok actually use it now
			Fireball fb = (Fireball)Instantiate(fireballPrefab, fireballSpawnLocation.position, fireballSpawnLocation.rotation);
			fb.transform.parent = fireballSpawnLocation;
		}
		else if (cur == PowerupType.Defend){
			Shield shield = (Shield)Instantiate(shieldPrefab, fireballSpawnLocation.position, fireballSpawnLocation.rotation);
			shield.transform.parent = fireballSpawnLocation;
		}
		else if (cur == PowerupType.Boost){
			Boost boost = (Boost)Instantiate(boostPrefab, myTransform.position, myTransform.rotation);
			boost.transform.parent = myTransform;
		}
		
		// Cleared after any type, including None, so each pickup fires at most once.
		car.heldPowerup = PowerupType.None;
	}
}
