/*
 * Follows a target from a point distance behind and height above it, closing damping times
 * deltaTime of the gap each frame; Snap jumps there at once.
 */
using UnityEngine;

public class CarCamera : MonoBehaviour {
	public Transform target;
	public float distance = 6f;
	public float height = 3f;
	public float damping = 3f;
	
	void LateUpdate () {
		transform.position = Vector3.Lerp(transform.position, Behind(), Time.deltaTime * damping);
	}
	
	public void Snap () {
		transform.position = Behind();
	}
	
	Vector3 Behind () {
		return target.position - target.forward * distance + Vector3.up * height;
	}
}
