/*
 * Spawns several copies of one randomly chosen prefab at this position after random delays,
 * flashing the object tagged FireworkLight on each spawn when asked. Afterwards it may broadcast
 * Toggle(false) to this object and its children.
 */
using System.Collections;
using UnityEngine;

public class InstantiateSetOfRandomAfterDelay : MonoBehaviour {
	public Range delay;
	
	public Range amount;
	
	public GameObject[] prefabs;
	
	public bool broadcastToggleOffEffect;
	
	public bool allAtOnce;
	
	public bool triggerLight;
	
	private GameObject prefabPicked;
	
	private GameObject theLight;
	
	private void MakeInstantiation() {
		Instantiate(prefabPicked, transform.position, transform.rotation);
		if (triggerLight && theLight != null) theLight.SendMessage("Flash");
	}
	
	IEnumerator Start () {
		var amount = (int)this.amount.random;
    
		// The prefab is picked once, so every copy in the set is the same prefab.
		prefabPicked = prefabs[Random.Range(0, prefabs.Length)];
		var theDelay = delay.random;
		
		theLight = GameObject.FindWithTag("FireworkLight");
		
		for (int j=0; j < amount; j++) {
			// With allAtOnce every copy shares one delay, and otherwise each copy gets its own
			// draw.
			if (allAtOnce) {
				Invoke("MakeInstantiation",theDelay);
			}	else {
				Invoke("MakeInstantiation",delay.random);
			}
		}
		// This wait is a fresh draw, unrelated to the spawn delays, so the broadcast can come
		// before or after the spawns.
		yield return new WaitForSeconds(delay.random);
		if (broadcastToggleOffEffect) {
			gameObject.BroadcastMessage("Toggle", false);
		}
	}
}
