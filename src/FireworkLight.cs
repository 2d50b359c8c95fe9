/*
 * A light that Flash sets to flashIntensity and that Update fades by fadePerSecond a second, down
 * to 0; with the defaults, a flash fades out in half a second.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class FireworkLight : MonoBehaviour {
	public float flashIntensity = 8f;
	public float fadePerSecond = 16f;
	
	void Flash () {
		light.intensity = flashIntensity;
	}
	
	void Update () {
		light.intensity = Mathf.Max(light.intensity - fadePerSecond * Time.deltaTime, 0f);
	}
}
