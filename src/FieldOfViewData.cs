/*
 * Serializable plain settings record holding a name, field-of-view value and distance, defaulting
 * to 80, 4 and "Default".
 */
using UnityEngine;

[System.Serializable]
public class FieldOfViewData {
	public float fov = 80f;
	public float distance = 4.0f;
	public string name = "Default";
}
