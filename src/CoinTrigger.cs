/*
 * When a collider carrying CarHandler enters, adds coinVal to MainController's money if that
 * object exists, then shows the effect and calls getAway on its pool item.
 */
using UnityEngine;

public class CoinTrigger : MonoBehaviour {
	public int coinVal = 1;
	public GameObject fx;

	void OnEnable () {
		fx.SetActive (false);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.GetComponent<CarHandler> ()) {
			if (GameObject.Find ("MainController")) {
				MainController m = GameObject.Find ("MainController").GetComponent<MainController> ();
				m.money = m.money + coinVal;
			}
				
			fx.SetActive (true);
			GetComponent<ObjectPoolItem> ().getAway (false);
		}
	}

}
