/*
 * Spins the object each frame by rotation degrees per second, starting from a random angle along
 * that axis.
 */
using UnityEngine;

[System.Serializable]
public class Rotate : MonoBehaviour
{
    public Vector3 rotation = Vector3.up;
    private Transform myTransform;
    public void Start()
    {
        transform.Rotate(Random.value * 360.0f * rotation.normalized);
        myTransform = transform;
    }
    public void Update() { myTransform.Rotate(rotation * Time.deltaTime); }
    public void Main() { }
}
