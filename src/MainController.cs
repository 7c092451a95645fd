/*
 * Keeps the player's progress across scenes and moves between the garage and the level. Awake
 * keeps the object alive through scene loads, reads each saved value, writes a default for any
 * missing per-car key, then loads the garage. SaveProgress writes the same keys back. StartRace
 * and ResetGame both go through the loadScene coroutine, which shows a UI animation while the
 * scene changes. LevelHandler reads day, carList, selectedCar and taxi from this object when a
 * level starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

[System.Serializable]
public class CarList {
	public GameObject carPrefab;
	public int[] starDist;

	[Space]
	public SafeInt speedLvl;
	public SafeInt powerLvl;
	public SafeInt wheelLvl;
	[Space]
	public int passengers = 4;

	[Space]
	public bool bought = false;
	public int partsPrice;
	public int moneyPrice;
	public int fullGoldPrice;
	public SafeInt upgradeParts;

	public int[] upgradePrice;
}

public class MainController : MonoBehaviour
{
	public CarList[] carList;
	public bool taxi = false;
	public int selectedCar = 0;
	public Animator uiAnim;
	public SafeInt money;

	public int carParts = 0;

	public int day = 1;
	public bool soundOn = true;
	public bool musicOn = true;

	public List<int> days1 = new List<int>();
	public List<int> days2 = new List<int>();
	public List<int> days3 = new List<int>();

	/// <summary>
	/// Three rows, for slots 0 to 2. Awake sizes each row to the car count unless a stored array
	/// replaces it.
	/// </summary>
	public int[][] cars_levels = new int[3][];
	public int difficult = 0;
	public int[] diffPricePerMan;

	/// <summary>
	/// i is a loop counter shared by the loops in Awake and SaveProgress.
	/// </summary>
	int i, boughtFlag;

	// Use this for initialization
	void Awake () {

		// Make Object Persist Across Scenes
		DontDestroyOnLoad(this);
		money = 0;

		Application.targetFrameRate = 50;

		ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
		if(ZPlayerPrefs.HasKey("days1")) {
			int[] daysTMP = PlayerPrefsX.GetIntArray("days1");
			for(i = 0; i < daysTMP.Length; i++) {
				days1.Add(daysTMP[i]);
			}
		}

		for(i = 0; i < 3; i++) {
			cars_levels[i] = new int[carList.Length];
			if(ZPlayerPrefs.HasKey("day_" + i + "_cars")) {
				cars_levels[i] = PlayerPrefsX.GetIntArray("day_" + i + "_cars");
			} else {
				for(int j = 0; j < carList.Length; j++) {
					cars_levels[i][j] = 0;
				}
			}
		}

		if(ZPlayerPrefs.HasKey("days2")) {
			int[] daysTMP = PlayerPrefsX.GetIntArray("days2");
			for(i = 0; i < daysTMP.Length; i++) {
				days2.Add(daysTMP[i]);
			}
		}
		if(ZPlayerPrefs.HasKey("days3")) {
			int[] daysTMP = PlayerPrefsX.GetIntArray("days3");
			for(i = 0; i < daysTMP.Length; i++) {
				days3.Add(daysTMP[i]);
			}
		}

		// For each car, a stored level or part count overrides the Inspector value, and a missing
		// key is created with 0.
		for(i = 0; i < carList.Length; i++) {
			if(ZPlayerPrefs.HasKey("car_speedLvl_" + i )) {
				carList[i].speedLvl = ZPlayerPrefs.GetInt("car_speedLvl_" + i );
			} else {
				ZPlayerPrefs.SetInt("car_speedLvl_" + i, 0);
			}

			if(ZPlayerPrefs.HasKey("car_powerLvl_" + i )) {
				carList[i].powerLvl = ZPlayerPrefs.GetInt("car_powerLvl_" + i );
			} else {
				ZPlayerPrefs.SetInt("car_powerLvl_" + i, 0);
			}

			if(ZPlayerPrefs.HasKey("car_wheelLvl_" + i )) {
				carList[i].wheelLvl = ZPlayerPrefs.GetInt("car_wheelLvl_" + i );
			} else {
				ZPlayerPrefs.SetInt("car_wheelLvl_" + i, 0);
			}

			if(ZPlayerPrefs.HasKey("upgradeParts_" + i )) {
				carList[i].upgradeParts = ZPlayerPrefs.GetInt("upgradeParts_" + i );
			} else {
				ZPlayerPrefs.SetInt("upgradeParts_" + i, 0);
			}

			// Only a stored 1 changes the bought flag. A missing key is created from the Inspector
			// value, so cars marked bought in the Inspector start owned.
			if(ZPlayerPrefs.HasKey("carBought_" + i)) {
				boughtFlag = ZPlayerPrefs.GetInt("carBought_" + i);
				if(boughtFlag == 1) {
					carList[i].bought = true;
				}
			} else {
				if(carList[i].bought) {
					boughtFlag = 1;
				} else {
					boughtFlag = 0;
				}
				ZPlayerPrefs.SetInt("carBought_" + i, boughtFlag);
			}
		}

		taxi = (ZPlayerPrefs.HasKey("taxi") && ZPlayerPrefs.GetInt("taxi") == 1) ? true : false;

		if(ZPlayerPrefs.HasKey("carParts")) {
			carParts = ZPlayerPrefs.GetInt("carParts");
		}
		if(ZPlayerPrefs.HasKey("soundOn")) {
			soundOn = ZPlayerPrefs.GetInt("soundOn") == 1 ? true : false;
		}
		if(ZPlayerPrefs.HasKey("musicOn")) {
			musicOn = ZPlayerPrefs.GetInt("musicOn") == 1 ? true : false;
		}

		if(ZPlayerPrefs.HasKey("selectedCar")) {
			selectedCar = ZPlayerPrefs.GetInt("selectedCar");
			// An index outside the car list, such as 5 with three cars, falls back to 0 so that
			// carList[selectedCar] stays valid.
			if(selectedCar < 0 || selectedCar >= carList.Length) {
				selectedCar = 0;
			}
		}
		if(ZPlayerPrefs.HasKey("money")) {
			money = ZPlayerPrefs.GetInt("money");
		}

		StartCoroutine(loadScene("_garage"));

	}

	public void SaveProgress() {
		ZPlayerPrefs.SetInt("money", money);
		ZPlayerPrefs.SetInt("selectedCar", selectedCar);
		ZPlayerPrefs.SetInt("carParts", carParts);
		ZPlayerPrefs.SetInt("upgradeParts_" + selectedCar, carList[selectedCar].upgradeParts);
		if(taxi) { ZPlayerPrefs.SetInt("taxi", 1); } else { ZPlayerPrefs.SetInt("taxi", 0); }

		for(i = 0; i < carList.Length; i++) {
			ZPlayerPrefs.SetInt("car_speedLvl_" + i, carList[i].speedLvl);
			ZPlayerPrefs.SetInt("car_powerLvl_" + i, carList[i].powerLvl);
			ZPlayerPrefs.SetInt("car_wheelLvl_" + i, carList[i].wheelLvl);

			ZPlayerPrefs.SetInt("upgradeParts_" + i, carList[i].upgradeParts);

			if(carList[i].bought) {
				boughtFlag = 1;
			} else {
				boughtFlag = 0;
			}
			ZPlayerPrefs.SetInt("carBought_" + i, boughtFlag);
		}

		//day done
		if(days1.Count > 0) {
			PlayerPrefsX.SetIntArray("days1", days1.ToArray());
		}
		if(days2.Count > 0) {
			PlayerPrefsX.SetIntArray("days2", days2.ToArray());
		}
		if(days3.Count > 0) {
			PlayerPrefsX.SetIntArray("days3", days3.ToArray());
		}

		ZPlayerPrefs.SetInt("soundOn", soundOn ? 1 : 0);
		ZPlayerPrefs.SetInt("musicOn", musicOn ? 1 : 0);

		for(i = 0; i < 3; i++) {
			PlayerPrefsX.SetIntArray("day_" + i + "_cars", cars_levels[i]);
		}

		ZPlayerPrefs.Save();
	}

	public void StartRace() {
		// Random.Range with int arguments excludes the maximum, so day ranges from 0 to 499.
		day = Random.Range(0, 500);
		StartCoroutine(loadScene("_level"));
	}

	public void ResetGame(bool restart = false) {
		SaveProgress();
		if(restart) {
			StartRace();
		} else {
			StartCoroutine(loadScene("_garage"));
		}
	}

	IEnumerator loadScene(string scene) {
		uiAnim.gameObject.SetActive(true);

		uiAnim.SetBool("show", true);
		// WaitForSeconds counts scaled time. At a time scale of 0.001, the 0.0005 s wait lasts
		// about 0.5 real seconds and the 0.001 s wait about 1 real second, which gives the UI
		// animation time to play around the load.
		Time.timeScale = 0.001f;
		yield return new WaitForSeconds(0.0005f);
		SceneManager.LoadScene(scene, LoadSceneMode.Single);
		yield return new WaitForSeconds(0.001f);

		uiAnim.SetBool("show", false);

		yield return new WaitForSeconds(0.0005f);
		Time.timeScale = 1;

		uiAnim.gameObject.SetActive(false);
		// The camera lookup runs only after the load and the waits, when the level scene's
		// CamController is in place.
		if(scene == "_level") {
			CameraFixed cf = GameObject.Find("CamController").GetComponent<CameraFixed>();
			cf.getEscape = true;
		}
	}
}
