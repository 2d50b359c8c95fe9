/*
 * Waits delay seconds after start, then stops the particle emitter from emitting new particles.
 */
using System.Collections;
using UnityEngine;

public class StopEmittingParticleAfterDelay : MonoBehaviour {
	public float delay = 1;
	
	IEnumerator Start () {
		yield return new WaitForSeconds(delay);
		particleEmitter.emit = false;
	}
}
