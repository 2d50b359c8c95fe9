/*
 * Destroys this shadow one frame after start when its parent's Car is not player-controlled and
 * opponent shadows are switched off.
 */
using System.Collections;
using System;
using UnityEngine;

[System.Serializable]
public class Shadow : MonoBehaviour
{
    public IEnumerator Start()
    {
        yield return null;
        Car car = (Car)transform.parent.GetComponent(typeof(Car));
        if (!car.playerControl && !TerrainPerformanceStatic.opponentShadowsOn) Destroy(transform.gameObject);
        yield return null;
    }

    public void Main() { }
}
