/*
 * An empty component that marks the fireball prefab given to each car's driver.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {
}
