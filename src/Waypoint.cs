/*
 * A gate in a ring of waypoints linked by next. Its edge points lie along its local right axis at
 * half its box collider's width. Respawn slots are lent out as the lowest free index and freed
 * again by the delayed coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Waypoint : MonoBehaviour {
	public Waypoint next;
	public bool helper;
	public bool startOfHelper;
	public float spawnOffset;
	
	List<int> takenRespawnOffsets = new List<int>();
	
	public Vector3 LeftEdge () {
		return GetOffsetedPosition(-1f);
	}
	
	public Vector3 RightEdge () {
		return GetOffsetedPosition(1f);
	}
	
	public Vector3 GetOffsetedPosition (float offset) {
		Collider box = (Collider)GetComponent(typeof(Collider));
		// Offsets -1 and 1 give the two edges: a gate 10 wide puts them 5 units either side of its
		// centre.
		return transform.position + transform.right * (offset * box.size.x * 0.5f);
	}
	
	public int AquireRespawnOffsetIndex () {
		// With 0, 1 and 3 taken, the result is 2.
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
