/*
 * An empty component; the race example places it as a trigger box across the track.
 */
using UnityEngine;

public class KillZone : MonoBehaviour {
}
