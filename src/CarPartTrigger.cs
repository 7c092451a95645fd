/*
 * When a collider carrying CarHandler enters, adds coinVal to the car-part counters on
 * MainController and CamController where each exists, shows the effect and calls getAway on its
 * pool item.
 */
using UnityEngine;

public class CarPartTrigger : MonoBehaviour {
	public int coinVal = 1;
	public GameObject fx;

	/// <summary>
	/// Hiding the effect on enable lets a reused pooled pickup start clean.
	/// </summary>
	void OnEnable () {
		fx.SetActive (false);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.GetComponent<CarHandler> ()) {
			if (GameObject.Find ("MainController")) {
				MainController m = GameObject.Find ("MainController").GetComponent<MainController> ();
				m.carParts = m.carParts + coinVal;
			}
			if (GameObject.Find ("CamController")) {
				CameraFixed c = GameObject.Find ("CamController").GetComponent<CameraFixed> ();
				c.raceCarParts = c.raceCarParts + coinVal;
			}

			fx.SetActive (true);
			GetComponent<ObjectPoolItem> ().getAway (false);
		}
	}

}
