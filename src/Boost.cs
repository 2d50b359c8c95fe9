/*
 * An empty component; the race scene adds it to the boost prefab that each car's driver is given.
 */
using UnityEngine;

public class Boost : MonoBehaviour {
}
