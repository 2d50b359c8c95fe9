/*
 * Receives a Toggle message and turns this object's particle emitter on or off.
 */
using UnityEngine;

public class EffectToggleActiveParticleReceiver : MonoBehaviour {
	void Toggle(bool active) {
		particleEmitter.emit = active;
	}
}
