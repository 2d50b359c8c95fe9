/*
 * Moves a car once per physics step from its input fields. Cars without playerControl first get
 * input from their CarAI. Torque and steering drop to zero while the car is inputLocked or dead.
 * Forward speed is then pulled toward torque times topSpeed, or toward zero while braking.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Car : MonoBehaviour {
	public float steeringInput;
	public float motorInput;
	public bool brake;
	
	public bool playerControl;
	public bool inputLocked;
	public bool dead;
	
	public float lapPosition;
	public float cheating = 1f;
	public PowerupType heldPowerup = PowerupType.None;
	
	public HappyPeople happyPeoplePrefab;
	public CarCamera carCamera;
	
	public float health = 100f;
	public float maxHealth = 100f;
	
	public float topSpeed = 15f;
	public float maxSteeringAngle = 30f;
	
	public float motorTorque;
	public float motorAccel;
	public float motorSpeed;
	public float steeringAngle;
	
	CarAI carAI;
	
	void Start () {
		carAI = (CarAI)GetComponent(typeof(CarAI));
	}
	
	void FixedUpdate () {
		if (!playerControl) carAI.Drive();
		
		bool driving = !inputLocked && !dead;
		motorTorque = driving ? motorInput * cheating : 0f;
		steeringAngle = driving ? steeringInput * maxSteeringAngle : 0f;
		
		motorSpeed = Vector3.Dot(rigidbody.velocity, transform.forward);
		// The pull is twice the gap per second: torque 1, topSpeed 15 and a speed of 5 give an
		// acceleration of 20.
		motorAccel = ((brake ? 0f : motorTorque * topSpeed) - motorSpeed) * 2f;
		motorSpeed += motorAccel * Time.deltaTime;
		
		// Turning scales with speed, so a still car doesn't turn.
		transform.Rotate(Vector3.up * (steeringAngle * motorSpeed * 0.25f * Time.deltaTime));
		// Velocity is rebuilt along the car's facing, so any sideways sliding is dropped.
		rigidbody.velocity = transform.forward * motorSpeed;
	}
}
