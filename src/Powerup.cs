/*
 * A pickup that gives the car its type, replacing any powerup the car holds. It then has the car's
 * CarAI start its pickup-sound coroutine and destroys itself.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {
	public bool dead;
	public PowerupType type = PowerupType.Attack;
	public AudioClip pickupSound;
	
	public void OnPickedUp (Car car) {
		car.heldPowerup = type;
		CarAI carAI = (CarAI)car.GetComponent(typeof(CarAI));
		carAI.StartCoroutine(carAI.PlayPickupAfterDelay(pickupSound));
		Destroy(gameObject);
	}
}
