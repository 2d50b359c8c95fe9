/*
 * An empty component that marks the shield prefab given to each car's driver.
 */
using UnityEngine;

public class Shield : MonoBehaviour {
}
