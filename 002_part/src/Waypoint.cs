using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// A trigger box across the track; the cars drive from one to its next.
public class Waypoint : MonoBehaviour {
	public Waypoint next;
	public bool helper = false;
	public bool startOfHelper = false;
	public float spawnOffset = 0f;
	
	List<int> takenRespawnOffsets = new List<int>();
	
	public Vector3 LeftEdge () {
		return GetOffsetedPosition(-1f);
	}
	
	public Vector3 RightEdge () {
		return GetOffsetedPosition(1f);
	}
	
	// -1 is the left end of the box, 1 the right end and 0 its middle.
	public Vector3 GetOffsetedPosition (float offset) {
		Collider box = (Collider)GetComponent(typeof(Collider));
		return transform.position + transform.right * (offset * box.size.x * 0.5f);
	}
	
	public int AquireRespawnOffsetIndex () {
		int index = 0;
		while (takenRespawnOffsets.Contains(index)) index++;
		takenRespawnOffsets.Add(index);
		return index;
	}
	
	public IEnumerator ReleaseRespawnOffsetIndexAfterDelay (int index, float delay) {
		yield return new WaitForSeconds(delay);
		takenRespawnOffsets.Remove(index);
	}
}
