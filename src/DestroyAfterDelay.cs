/*
 * Destroys this game object after delay seconds, first detaching its children when detachChildren
 * is set so they survive.
 */
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour {
	public float delay;
	
	public bool detachChildren;
  
	void Start () {
    
		if (detachChildren) {
			// Invoke calls the private Destroy() below by name, which unparents the children
			// before destroying the object.
			Invoke("Destroy", delay);
		} else {
			Destroy(gameObject, delay);
		}
	}
  
	void Destroy () {
		transform.DetachChildren();
		Destroy(gameObject);
	}
}
