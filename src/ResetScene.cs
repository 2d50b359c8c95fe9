/*
 * Attaching this component adds no behaviour, since its only method is empty.
 */
using UnityEngine;

[System.Serializable]
public class ResetScene : MonoBehaviour
{
    public void Main() { }
}
