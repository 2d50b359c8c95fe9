/*
 * When the object wakes, picks random angles on the chosen axes, then blends from the original
 * rotation toward that random one by randomizationAmount.
 */
using UnityEngine;

public class RandomRotationAtStart : MonoBehaviour {
	public enum Axises {
		X,
		Y,
		Z,
		XY,
		XZ,
		YZ,
		XYZ
	}
	
	public Axises axisToRandomize = Axises.XYZ;
	public float randomizationAmount = 1.0f;
	
	void Awake () {
		Vector3 euler = transform.eulerAngles;
		// Kept so the random result can be blended with it below.
		Quaternion originalRotation = transform.rotation;
		
		switch (axisToRandomize) {
			case Axises.X:
				// Each chosen axis gets a uniform angle from 0 to 360 degrees, while the axes not
				// chosen keep their current Euler values.
				euler.x = Random.Range(0.0f, 360.0f);
				break;
			case Axises.Y:
				euler.y = Random.Range(0.0f, 360.0f);
				break;
			case Axises.Z:
				euler.z = Random.Range(0.0f, 360.0f);
				break;
			case Axises.XY:
				euler.x = Random.Range(0.0f, 360.0f);
				euler.y = Random.Range(0.0f, 360.0f);
				break;
			case Axises.XZ:
				euler.x = Random.Range(0.0f, 360.0f);
				euler.z = Random.Range(0.0f, 360.0f);
				break;
			case Axises.YZ:
				euler.y = Random.Range(0.0f, 360.0f);
				euler.z = Random.Range(0.0f, 360.0f);
				break;
			case Axises.XYZ:
				euler.x = Random.Range(0.0f, 360.0f);
				euler.y = Random.Range(0.0f, 360.0f);
				euler.z = Random.Range(0.0f, 360.0f);
				break;
		}
		
		transform.eulerAngles = euler;
		
		// An amount of 1 already means the full random rotation, so the blend is skipped.
		if (randomizationAmount != 1.0f) {
			// 0 keeps the original rotation and 0.5 lands about halfway. Quaternion.Lerp clamps
			// values outside 0 to 1.
			transform.rotation = Quaternion.Lerp(originalRotation, transform.rotation, randomizationAmount);
		}
	}
}
