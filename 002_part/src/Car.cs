using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Car : MonoBehaviour {
	public float steeringInput = 0f;
	public float motorInput = 0f;
	public bool brake = false;
	
	public bool playerControl = false;
	public bool inputLocked = false;
	public bool dead = false;
	
	public float lapPosition = 0f;
	//speed multiplier that CarAI sets for rubber-banding; 1 is fair
	public float cheating = 1f;
	public PowerupType heldPowerup = PowerupType.None;
	
	public HappyPeople happyPeoplePrefab;
	public CarCamera carCamera;
	
	public float health = 100f;
	public float maxHealth = 100f;
	
	public float topSpeed = 15f;
	public float maxSteeringAngle = 30f;
	
	//motion state, reset on respawn
	public float motorTorque = 0f;
	public float motorAccel = 0f;
	public float motorSpeed = 0f;
	public float steeringAngle = 0f;
	
	CarAI carAI;
	
	void Start () {
		carAI = (CarAI)GetComponent(typeof(CarAI));
	}
	
	void FixedUpdate () {
		if (!playerControl) carAI.Drive();
		
		bool driving = !inputLocked && !dead;
		motorTorque = driving ? motorInput * cheating : 0f;
		steeringAngle = driving ? steeringInput * maxSteeringAngle : 0f;
		
		// Speed eases toward the motor's, or down to a stop while braking.
		motorSpeed = Vector3.Dot(rigidbody.velocity, transform.forward);
		motorAccel = ((brake ? 0f : motorTorque * topSpeed) - motorSpeed) * 2f;
		motorSpeed += motorAccel * Time.deltaTime;
		
		// Turns faster the faster it goes, and the other way round in reverse.
		transform.Rotate(Vector3.up * (steeringAngle * motorSpeed * 0.25f * Time.deltaTime));
		rigidbody.velocity = transform.forward * motorSpeed + Vector3.up * rigidbody.velocity.y;
	}
}
