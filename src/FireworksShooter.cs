/*
 * Fires random prefabs from this object's children, which act as guns, in repeating bursts while
 * toggled on. Awake collects the children. A Toggle message starts or stops the Shoot loop by its
 * string name, because StopCoroutine by name only stops coroutines that were started by name.
 */
using System.Collections;
using UnityEngine;

public class FireworksShooter : MonoBehaviour {
	public Range delayBetweenFire = new Range(0.01f, 0.1f);
	public Range delayBetweenBurst;
	
	public Range amountPerBurst;
	
	public float whistleVolume = 0.33f;
	public AudioClip whistleSound;
	
	private Transform[] guns;
	public GameObject[] prefabs;
	
	void Awake() {
		// Only direct children are gathered, in hierarchy order, before being copied into the
		// fixed gun array.
		var array = new System.Collections.ArrayList();
		foreach (Transform child in transform) {
			array.Add(child);
		}
		
		guns = new Transform[array.Count];
		for (int i=0; i < array.Count; i++) {
			guns[i] = array[i] as Transform;
		}
	}
	
	void Toggle(bool on) {
		if (on) {
			StartCoroutine("Shoot");
		} else {
			StopCoroutine("Shoot");
		}
	}
	
	IEnumerator SendBurst() {
		var amount = (int)amountPerBurst.random;	
		
		for (int i = 0; i < amount; i++) {
			// Integer Random.Range excludes the upper bound, so the index always falls within the
			// array.
			var prefabPicked = prefabs[Random.Range(0, prefabs.Length)];
			var gunPicked = guns[Random.Range(0, guns.Length)];
			Instantiate(prefabPicked, gunPicked.position, gunPicked.rotation);
			
			yield return new WaitForSeconds(delayBetweenFire.random);
	
		}
	}
	
	IEnumerator Shoot() {
		while (true) {
			// A burst fires as many shots as there are guns, but each shot picks a gun at random,
			// so one gun may fire several times and another not at all.
			for (int i = 0; i < guns.Length; i++) {
				var prefabPicked = prefabs[Random.Range(0, prefabs.Length)];
				var gunPicked = guns[Random.Range(0, guns.Length)];
				
				Instantiate(prefabPicked, gunPicked.position, gunPicked.rotation);
				yield return new WaitForSeconds(delayBetweenFire.random);
			}
			// After each burst the loop waits longer before repeating, and it runs until
			// Toggle(false) stops it.
			yield return new WaitForSeconds(delayBetweenBurst.random);
		}
	}
}
