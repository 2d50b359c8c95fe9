/*
 * Gives the rigidbody its starting linear and angular velocity once, in world or local space. It
 * then optionally scales each magnitude by a random percentage and removes this component.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class InitialVelocity : MonoBehaviour {
	public Vector3 initialVelocity;
	public Vector3 initialAngularVelocity;
	public bool worldSpace;
	public float translationalMagnitudeRandomizationPercentage;
	public float angularMagnitudeRandomizationPercentage;
	
	void Start () {
		if (worldSpace) {
			rigidbody.velocity = initialVelocity;
			rigidbody.angularVelocity = initialAngularVelocity;
		} else  {
			// TransformDirection rotates the configured vectors by this object's rotation, so
			// local settings follow the way it faces.
			rigidbody.velocity = transform.TransformDirection(initialVelocity);
			rigidbody.angularVelocity = transform.TransformDirection(initialAngularVelocity);
		}
		
		if (translationalMagnitudeRandomizationPercentage != 0.0f) {
			float magnitude = rigidbody.velocity.magnitude;
			// For example, a speed of 10 and 20 percent give a delta of 2, so the final speed is
			// picked from 8 to 12 with the direction kept.
			float randomDelta = magnitude * (translationalMagnitudeRandomizationPercentage / 100.0f);
			randomDelta = Random.Range(-randomDelta, randomDelta);
			// The normalized form of a zero vector is zero, so a zero velocity stays zero whatever
			// the percentage.
			rigidbody.velocity = rigidbody.velocity.normalized * (magnitude + randomDelta);
		}
		
		if (angularMagnitudeRandomizationPercentage != 0.0f) {
			float magnitude = rigidbody.angularVelocity.magnitude;
			float randomDelta = magnitude * (angularMagnitudeRandomizationPercentage / 100.0f);
			randomDelta = Random.Range(-randomDelta, randomDelta);
			rigidbody.angularVelocity = rigidbody.angularVelocity.normalized * (magnitude + randomDelta);
		}
		
		// Only this component is removed, and the rigidbody keeps moving with the values set
		// above.
		Destroy(this);
	}
}
