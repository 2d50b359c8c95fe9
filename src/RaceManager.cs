/*
 * Turns each car's progress into one number, lapPosition. Start walks the waypoint ring once from
 * the object tagged StartWaypoint, storing each waypoint's distance from the start and summing the
 * loop's length, then sets running. From then on, Update refreshes lapPosition for every car that
 * hasn't hit the finish line. Awake keeps the latest instance for Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceManager : MonoBehaviour {
	static RaceManager instance;
	
	public bool running;
	public bool raceOver;
	public Car playerCar;
	//the race is one lap: its length in lapPosition is the waypoint loop's
	public float raceLength;
	public float respawnSpacing = 2f;
	
	Dictionary<Waypoint, float> distanceFromStart = new Dictionary<Waypoint, float>();
	Dictionary<Car, int> laps = new Dictionary<Car, int>();
	int finishedCars;
	
	public static RaceManager Instance () {
		return instance;
	}
	
	void Awake () {
		instance = this;
	}
	
	void Start () {
		Waypoint start = (Waypoint)GameObject.FindWithTag("StartWaypoint").GetComponent(typeof(Waypoint));
		Waypoint waypoint = start;
		do {
			// The distance is stored before the leg is added, so the start waypoint's distance is
			// 0.
			distanceFromStart[waypoint] = raceLength;
			// On the example's ring of radius 40, each leg is about 30.6, so raceLength comes to
			// about 245.
			raceLength += (waypoint.next.transform.position - waypoint.transform.position).magnitude;
			waypoint = waypoint.next;
		} while (waypoint != start);
		running = true;
	}
	
	void Update () {
		if (!running) return;
		foreach (Car car in FindObjectsOfType(typeof(Car))) {
			CarAI carAI = (CarAI)car.GetComponent(typeof(CarAI));
			if (!carAI.didHitFinishLine) car.lapPosition = GetLapPosition(car);
		}
	}
	
	public void DidLap (Car car) {
		// A car not yet in laps gets 0 from TryGetValue.
		laps.TryGetValue(car, out int done);
		laps[car] = done + 1;
		Debug.Log(car.name + " did lap " + laps[car]);
	}
	
	public float GetLapPosition (Car car) {
		CarAI carAI = (CarAI)car.GetComponent(typeof(CarAI));
		Vector3 from = carAI.lastRealWaypoint.transform.position;
		Vector3 along = carAI.nextRealWaypoint.transform.position - from;
		// The car's distance past its last waypoint, measured along the leg and held between 0 and
		// the leg's length.
		float progress = Mathf.Clamp(Vector3.Dot(car.transform.position - from, along.normalized), 0f, along.magnitude);
		laps.TryGetValue(car, out int done);
		// Laps done times raceLength, plus the last waypoint's distance, plus progress: one lap
		// and 10 past a waypoint at 61.2 on a 245 loop gives 316.2.
		return done * raceLength + distanceFromStart[carAI.lastRealWaypoint] + progress;
	}
	
	public int DidFinishGetPlace () {
		// Places go 1, 2, 3 in the order of the calls.
		finishedCars++;
		return finishedCars;
	}
	
	public IEnumerator PlayerCrossedFinishLine () {
		raceOver = true;
		// Once running is off, Update returns at once, so every lapPosition keeps its last value.
		running = false;
		Debug.Log("Race over");
		yield break;
	}
}
