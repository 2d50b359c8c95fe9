/*
 * Detaches this object from its parent at start, then removes this component.
 */
using UnityEngine;

public class UnparentAtStart : MonoBehaviour {
	void Start () {
		transform.parent = null;
		Destroy(this);
	}
}
