using UnityEngine;
using System.Collections;

// The respawn effect: after a short moment it puts the car back, still, and goes away.
public class HappyPeople : MonoBehaviour {
	public Car car;
	public Vector3 carRespawnPosition;
	public Quaternion carRespawnRotation;
	[HideInInspector]
	public bool done;
	
	IEnumerator Start () {
		yield return new WaitForSeconds(1f);
		car.transform.position = carRespawnPosition;
		car.transform.rotation = carRespawnRotation;
		car.rigidbody.velocity = Vector3.zero;
		car.rigidbody.angularVelocity = Vector3.zero;
		done = true;
		Destroy(gameObject);
	}
}
