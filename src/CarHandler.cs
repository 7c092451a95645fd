/*
 * Holds tunable car settings that this class itself never reads, and plays the collision sound
 * when the car hits an object tagged road.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarHandler : MonoBehaviour {

	public GameObject taxiSign;
	public AudioSource collSnd;
	public Vector2 angularSpeed;
	public Vector2 centerOfMass = new Vector2 (0, 0);

	[Space]
	public int speedLvl;
	public int powerLvl;
	public int wheelLvl;
	[Space]
	public AnimationCurve upgradeCurve = AnimationCurve.Linear (0f, 0f, 1f, 1f);
	public carWheels[] Motors;

	[Space]
	public float speedMin = 1000f;
	public float speedMax = 5000f;
	[Space]
	public float powerMin = 150f;
	public float powerMax = 750f;
	[Space]
	public float wheelMin = 0.2f;
	public float wheelMax = 1.5f;

	void OnCollisionEnter2D(Collision2D coll)
	{
		if(collSnd && coll.gameObject.tag == "road"){
			// Volume rises quadratically from silent at relative speed 15 to full at 30 and above;
			// for example, speed 22.5 gives ((22.5-15)/15)^2 = 0.25.
			collSnd.volume = Mathf.Pow(Mathf.Clamp01((coll.relativeVelocity.magnitude - 15)/ 15),2);
			collSnd.Play();
		}
	}
}
