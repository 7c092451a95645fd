using UnityEngine;

public class UpgradePartTrigger : MonoBehaviour {
	public int coinVal = 1;
	public GameObject fx;

	void OnEnable () {
		fx.SetActive (false);
	}

	/// <summary>
	/// Credits the part to the selected car's upgradeParts and to the current race tally, each
	/// only if its controller object is found.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.GetComponent<CarHandler> ()) {
			if (GameObject.Find ("MainController")) {
				MainController m = GameObject.Find ("MainController").GetComponent<MainController> ();
				m.carList [m.selectedCar].upgradeParts = m.carList [m.selectedCar].upgradeParts + coinVal;
			}
			if (GameObject.Find ("CamController")) {
				CameraFixed c = GameObject.Find ("CamController").GetComponent<CameraFixed> ();
				c.raceUpgradeParts = c.raceUpgradeParts + coinVal;
			}

			fx.SetActive (true);
			// Returns the part to its pool; OnEnable hides the effect again when it is reused.
			GetComponent<ObjectPoolItem> ().getAway (false);
		}
	}

}
