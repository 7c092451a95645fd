/*
 * Drives one wheel's sound and effects: while any of the parent car's wheel joints uses its motor,
 * the wheel's spin sets the engine sound's rpm. Road contact plays an impact sound, tracks onRoad
 * and emits particles on fast spin.
 */
using UnityEngine;

public class WheelHandler : MonoBehaviour {
	public EngineSound sndController;
	public ParticleSystem[] ps;
	int i;
	CameraFixed cam;

	WheelJoint2D[] wheels;
	public float speed;
	Rigidbody2D wheel;
	public AudioSource collSnd;

	public bool onRoad;

	void Start () {
		cam = GameObject.Find("CamController").GetComponent<CameraFixed>();
		if (sndController) {
			wheel = GetComponent<Rigidbody2D>();
			MainController control = GameObject.Find("MainController").GetComponent<MainController>();
			CarHandler car = transform.parent.gameObject.GetComponent<CarHandler>();
			wheels = car.gameObject.GetComponents<WheelJoint2D>();
			// Uses 0.6 of the upgrade-curve blend between the car's speeds; curve 0.5 between 100
			// and 200 gives 90.
			speed = 0.6f * Mathf.Lerp(Mathf.Abs(car.speedMin), Mathf.Abs(car.speedMax), car.upgradeCurve.Evaluate(control.carList[control.selectedCar].speedLvl/9f));
		}
	}

	void Update () {
		if (sndController) {
			bool mot = false;
			for (i = 0; i < wheels.Length; i++) {
				if (wheels[i].useMotor) {
					mot = true;
				}
			}
			// Repeat wraps the ratio into 0..1, so rpm cycles instead of saturating.
			sndController.rpm = mot ? Mathf.Repeat(Mathf.Abs(wheel.angularVelocity)/speed, 1f) : 0f;
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if (collSnd && coll.gameObject.tag == "road") {
			// Silent below relative speed 10 and full from 20; speed 15 gives 0.25.
			collSnd.volume = Mathf.Pow(Mathf.Clamp01((coll.relativeVelocity.magnitude-10)/10f), 2);
			collSnd.Play();
		}
		if (coll.gameObject.tag == "road") {
			onRoad = true;
		}
	}

	void OnCollisionExit2D (Collision2D coll) {
		if (coll.gameObject.tag == "road") {
			onRoad = false;
		}
	}

	void OnCollisionStay2D (Collision2D coll) {
		if (ps.Length > 0) {
			// Needs nonzero carControl and spin above 1000 degrees per second.
			if (cam.carControl != 0 && coll.gameObject.tag == "road" && Mathf.Abs(GetComponent<Rigidbody2D>().angularVelocity) > 1000) {
				for (i = 0; i < ps.Length; i++){
					ps[i].Emit(1);
				}
			}
		}
	}

}
