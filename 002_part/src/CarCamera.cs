using UnityEngine;

public class CarCamera : MonoBehaviour {
	public Transform target;
	public float distance = 6f;
	public float height = 3f;
	public float damping = 3f;
	
	void LateUpdate () {
		transform.position = Vector3.Lerp(transform.position, Behind(), Time.deltaTime * damping);
		LookAtTarget();
	}
	
	// Puts the camera behind its target at once, as after a respawn.
	public void Snap () {
		transform.position = Behind();
		LookAtTarget();
	}
	
	Vector3 Behind () {
		return target.position - target.forward * distance + Vector3.up * height;
	}
	
	void LookAtTarget () {
		transform.rotation = Quaternion.LookRotation(target.position - transform.position, Vector3.up);
	}
}
