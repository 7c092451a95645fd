/*
 * Rewards the car once: its first entry while active emits particles, clears active and calls
 * AddMoney.
 */
using UnityEngine;

public class FinishTrigger : MonoBehaviour {
	public CameraFixed camController;
	public ParticleSystem ps;
	public bool active;
	public int particles = 3;

	void OnTriggerEnter2D(Collider2D other) {
		if (active) {
			if (other.gameObject.GetComponent<CarHandler> ()) {
				ps.Emit (particles);
				active = false;
				camController.AddMoney ();
			}
		}
	}

}
