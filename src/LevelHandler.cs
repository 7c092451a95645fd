/*
 * Spawns the player's car into the level from the garage state kept by MainController. initLevel
 * first looks up the camera, the vehicle pivot and the world root by object name. Only when a
 * MainController object exists does it copy the day, place the selected car prefab at the pivot
 * with its upgrade levels and taxi sign, and make the new car the camera's target.
 */
using UnityEngine;

public class LevelHandler : MonoBehaviour {

	public int day;

	public PhysicsMaterial2D physicMaterial;

	[Space]
	public ObjectPool props;
	public Material terrainMaterial;
	public Texture2D reflTex;

	[Space]
	public Vector3 wire1pos;
	public Vector3 wire2pos;

	public int width = 96;
	public int height = 46;
	public Vector3 size = new Vector3(192, 10, 120);

	public float scale = 75f;
	public float scaleFinish = 75f;

	public float scaleY = 1f;
	public float scaleYFinish = 1f;

	public AnimationCurve curve1 = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

	public float scale2 = 50f;
	public float scale2Finish = 50f;

	public float scale2Y = 1f;
	public float scale2YFinish = 1f;

	public AnimationCurve curve2 = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	public float offset2 = 35f;

	public bool use2nd = true;

	public float trackLength = 1000f;

	[Space]
	public float EvilMuduSpeed = 4f;
	public float EvilMuduAcc = 0.04f;

	// Use this for initialization
	public void initLevel () {
		CameraFixed camera = GameObject.Find("CamController").GetComponent<CameraFixed>();
		Vector3 vehiclePivot = GameObject.Find("VehiclePivot").transform.position;
		GameObject world = GameObject.Find("World");

		if(GameObject.Find("MainController")) {
			MainController main = GameObject.Find("MainController").GetComponent<MainController>();
			day = main.day;
			GameObject car = main.carList[main.selectedCar].carPrefab;

			GameObject player = Instantiate(car, vehiclePivot, Quaternion.identity);
			CarHandler carHandler = player.GetComponent<CarHandler>();

			carHandler.speedLvl = main.carList[main.selectedCar].speedLvl;
			carHandler.powerLvl = main.carList[main.selectedCar].powerLvl;
			carHandler.wheelLvl = main.carList[main.selectedCar].wheelLvl;

			carHandler.taxiSign.SetActive(main.taxi);

			MeshRenderer body = carHandler.gameObject.transform.Find("body").GetComponentInChildren<MeshRenderer>();
			// Reading material on the first MeshRenderer under the body child gives that renderer
			// its own material instance, so only this car gets the reflection texture.
			body.material.SetTexture("_ReflTex", reflTex);
			
			player.transform.parent = world.transform;

			camera.target = player.transform;
		}
	}
}
