/*
 * A component holding only a dead flag; the race scene places it as a trigger box past the start.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour {
	public bool dead;
}
