/*
 * A pickup: it has the picking car's CarAI start its pickup-sound coroutine, then destroys itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
	public bool dead;
	public AudioClip pickupSound;
	
	public void OnPickedUp (Car car) {
		CarAI carAI = (CarAI)car.GetComponent(typeof(CarAI));
		carAI.StartCoroutine(carAI.PlayPickupAfterDelay(pickupSound));
		Destroy(gameObject);
	}
}
