/*
 * Once the car passes local x 50, moves this pursuer right with growing speed at camera height,
 * keeps it near the car, dims the light as it closes in and ends the game on contact.
 */
using UnityEngine;

public class EvilMudu : MonoBehaviour {

	public Transform car;
	public Transform bzz;
	public float speed = 1f;
	public float speedInc = 0.1f;
	public float carOffset = 75f;
	public Light dirLight;
	public CameraFixed camController;
	private float lightPower;
	private bool letsgo;

	// Use this for initialization
	void Start () {
		lightPower = dirLight.intensity;
	}
	
	// Update is called once per frame
	void Update () {
		if (car.localPosition.x > 50f) {
			letsgo = true;
		}

		if (letsgo) {
			gameObject.transform.position = new Vector3 (transform.position.x + speed * Time.deltaTime, camController.gameObject.transform.position.y, transform.position.z);
			speed += speedInc * Time.deltaTime;

			// Casts down from y 100 over 300 units on the Terrain layer to set bzz's height on the
			// ground.
			Vector2 bzzpos = Physics2D.Raycast (new Vector2 (bzz.transform.position.x, 100), new Vector2 (0, -1), 300, 1 << LayerMask.NameToLayer ("Terrain")).point;
			bzz.position = new Vector3 (bzz.position.x, bzzpos.y, bzz.position.z);

			if(car){
				// Leash: the pursuer is never left more than carOffset behind the car.
				if( (car.position.x - transform.position.x) > carOffset){
				transform.position = new Vector3 (car.position.x - carOffset, transform.position.y, transform.position.z);
				}
			}

			if(car){
				if( (car.position.x - transform.position.x) < 35f){
					// Light scales with the gap; a gap of 20 gives 0.7*0.85+0.15 = 0.745 of the
					// starting intensity, and 0 gives 0.15.
					dirLight.intensity = lightPower * (Mathf.Clamp01((car.position.x - transform.position.x) * 0.035f) * 0.85f + 0.15f);
				}
			}

			if(car){
				if(transform.position.x >= car.position.x){
					// Reaching the car's x ends the game with GameOver(false).
					camController.GameOver(false);
				}
			}
		}
	}
}
