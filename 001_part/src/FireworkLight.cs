using UnityEngine;

[RequireComponent(typeof(Light))]
public class FireworkLight : MonoBehaviour {
	public float flashIntensity = 8f;
	public float fadePerSecond = 16f;
	
	void Flash () {
		// Receives the "Flash" message that InstantiateSetOfRandomAfterDelay sends with triggerLight.
		light.intensity = flashIntensity;
	}
	
	void Update () {
		light.intensity = Mathf.Max(light.intensity - fadePerSecond * Time.deltaTime, 0f);
	}
}
