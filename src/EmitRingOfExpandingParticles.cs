/*
 * Emits a ring of particles one at a time from this object's position after an initial delay, each
 * with a random outward speed. Range supplies the min-to-max random draws used for count, speed,
 * size and energy.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Range {
	public float min;
	public float max;
	
	public Range() {
		min = 0.0f;
		max = 1.0f;
	}
	
	public Range(float min, float max) {
		this.min = min;
		this.max = max;
	}
	
	public float random {
		get {
			// Each read makes a new draw, so reading random twice usually gives two different
			// values.
			return Random.Range(min, max);
		}
	}
}

public class EmitRingOfExpandingParticles : MonoBehaviour {
	public Range amount;
	public Range magnitudeOfExpansion;
	public Range size;
	public Range energy;
	public Color color;
	public float initialDelay;
	
	IEnumerator Start () {
		int theAmount = (int)amount.random;
		float theEnergy = energy.random;
		// The pause between particles scales with energy. For example, 36 particles and energy 2
		// give 360/36*2 = 20, times Deg2Rad, which is about 0.35 seconds.
		float waitTime =  Mathf.Deg2Rad * (360.0f/theAmount*theEnergy);
		
		// The integer overload excludes the maximum, so the whole ring is turned by a whole-degree
		// offset from 1 to 359.
		float randomAdj = Random.Range(1, 360);
		
		yield return new WaitForSeconds(initialDelay);
		
		for (int i=0; i<theAmount; i++) {
			Vector3 speed = new Vector3(0, magnitudeOfExpansion.random, 0);
			// Rotates the upward speed about Z by i's share of the circle, so particle 9 of 36
			// points 90 degrees plus the offset.
			speed = Quaternion.Euler(0, 0, (360.0f * i/theAmount) + randomAdj) * speed;
			
			particleEmitter.Emit(transform.position, 
						 speed,
						 size.random,
						 energy.random,
						 color);
			
			yield return new WaitForSeconds(waitTime);
		}
	}
}
