/*
 * Runs the garage screen. It finds a shared MainController and its InAppStore in Start, and the
 * button handlers then toggle sound and music, switch between panels (main, level select, store,
 * tutorial and the three per-stat upgrade panels), cycle through the cars listed in carNum, and
 * buy cars or upgrade levels. Every purchase or setting change writes into main and calls
 * SaveProgress. Update redraws every text, color, bar and button from main's state each frame, so
 * the handlers only change data and panel visibility and leave the refresh to the next frame.
 * Handlers must not run before Start, because main and storeScript stay null until then.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;  
using System;

public class GarageController : MonoBehaviour {	
	/// <summary>
	/// One of these clips, picked at random, starts in Start; an empty array plays nothing.
	/// </summary>
	public AudioSource[] music;
	/// <summary>
	/// Both mixers must expose a parameter named "Volume"; 0 dB is full level and -80 dB is used as
	/// off.
	/// </summary>
	public AudioMixer soundMixer;
	public AudioMixer musicMixer;

	public Text moneyTxt;
	public Text carPointsTxt;
	public Text upgradePointsTxt;

	[Space]
	public GameObject buttonSndOn, buttonSndOff;
	public GameObject buttonMusicOn, buttonMusicOff;

	[Space]
	public GameObject lockPanel;
	public GameObject upgradePanel;
	public GameObject buttonsPanel;
	public GameObject buyButton;

	public GameObject buyButtonGold;
	public Text buyButtonGoldTxt;
	public Color buyButtonGoldColor;

	public Text moneyPriceTxt;
	public Color moneyPriceColor;
	public Text partsPriceTxt;
	public Color partsPriceColor;

	[Space]
	public Text carUpgradePoints;

	public Text passengersTxt;

	public GameObject EasyButton;
	public Color EasyButtonColor;
	public Color EasyButtonColorDisabled;

	public GameObject MediumButton;
	public Color MediumButtonColor;
	public Color MediumButtonColorDisabled;
	public GameObject MediumLocker;
	/// <summary>
	/// Unlock threshold for the Medium panel, compared against the sum of the selected car's speed,
	/// power and wheel levels; with the default 10, levels 4+3+3 unlock it.
	/// </summary>
	public int mediumUpdate = 10;

	public GameObject HardButton;
	public Color HardButtonColor;
	public Color HardButtonColorDisabled;
	public GameObject HardLocker;
	/// <summary>
	/// Same rule for Hard; with the default 15, levels 5+5+5 unlock it.
	/// </summary>
	public int hardUpdate = 15;

	[Space]
	public GameObject speedButton;
	public GameObject powerButton;
	public GameObject wheelButton;

	public Text speedPriceTxt;
	public Text powerPriceTxt;
	public Text wheelPriceTxt;
	public Color upgradePriceColor;
	[Space]
	public Color disabledColor = new Color(1, 0.1f, 0, 1);

	public Text speedPriceButtonTxt;
	public Text powerPriceButtonTxt;
	public Text wheelPriceButtonTxt;

	public Text speedPriceButtonGoldTxt;
	public Text powerPriceButtonGoldTxt;
	public Text wheelPriceButtonGoldTxt;


	public Text nextSpeedLevel;
	public Text nextPowerLevel;
	public Text nextWheelLevel;

	public GameObject speedUI;
	public GameObject powerUI;
	public GameObject wheelUI;

	[Space]
	public Image speedImg;
	public Image powerImg;
	public Image wheelImg;

	[Space]
	public float imgWidth = 450.0f;
	public float imgHeight = 50f;

	/// <summary>
	/// Holds money, cars, levels and settings; every method below reads or changes it.
	/// </summary>
	MainController main;
    InAppStore storeScript;

	/// <summary>
	/// The Escape state from the previous frame, so Update reacts only on the frame the key goes
	/// down.
	/// </summary>
	bool isEscape = false;

	[Space]
	public GameObject mainUI;
	public GameObject levelUI;
	public GameObject tutorialUI;
	/// <summary>
	/// Together with inStoreNow, tells Update whether Escape should close an overlay or quit the
	/// application.
	/// </summary>
	bool selectingLevel = false;

	[Space]
	public GameObject storeUI;
	public Text store1000text;
	public Text store3500text;
	public Text store10000text;
	public Text store25000text;
	public Text storeTaxiText;
	public GameObject store_x2_button;
	public GameObject store_x2_button_active;
	bool inStoreNow = false;

    /// <summary>
    /// Count of (difficulty, car) pairs whose best distance reached that car's star distance;
    /// compared against partsPrice when buying a car and never reduced by a purchase.
    /// </summary>
    int starsSum=0;

	[Space]
	public GarageCarList[] carList;
	/// <summary>
	/// Car ids in the order the player cycles through them and the order the level lists are
	/// filled.
	/// </summary>
	public int[] carNum;
	/// <summary>
	/// Loop counter shared by showLevel and Start; SelectNext, SelectPrev and getCarIndex declare
	/// their own local i.
	/// </summary>
	int i;

	/// <summary>
	/// Time of the last car switch, used to ignore switches less than 0.25 s apart.
	/// </summary>
	float lastSelectCar;

	/// <summary>
	/// Codes 0/1 turn sound on/off and 2/3 turn music on/off; any other value changes and saves
	/// nothing.
	/// </summary>
	public void soundManage(int val){
		switch (val) {
		case 0:
			main.soundOn = true;
			soundMixer.SetFloat("Volume",0.0f);
			buttonSndOn.SetActive(true);
			buttonSndOff.SetActive (false);
			main.SaveProgress ();
			break;
		case 1:
			main.soundOn = false;
			soundMixer.SetFloat("Volume",-80.0f);
			buttonSndOn.SetActive(false);
			buttonSndOff.SetActive (true);
			main.SaveProgress ();
			break;
		case 2:
			main.musicOn = true;
			musicMixer.SetFloat ("Volume", 0.0f);
			buttonMusicOn.SetActive (true);
			buttonMusicOff.SetActive (false);
			main.SaveProgress ();
			break;
		case 3:
			main.musicOn = false;
			musicMixer.SetFloat ("Volume", -80.0f);
			buttonMusicOn.SetActive (false);
			buttonMusicOff.SetActive (true);
			main.SaveProgress ();
			break;
		}
	}

    /// <summary>
    /// Maps a purchase id to its store call; an unknown id buys nothing but still saves and returns
    /// to the main panel.
    /// </summary>
    public void purchaseSuccess(int purchaseID)
    {
        switch (purchaseID)
        {
            case 0: {
                    storeScript.BuyConsumable1000();
                    break;
                }
            case 1:
                {
                    storeScript.BuyConsumable3500();
                    break;
                }
            case 2:
                {
                    storeScript.BuyConsumable10000();
                    break;
                }
            case 3:
                {
                    storeScript.BuyConsumable25000();
                    break;
                }
            case 4:
                {
                    storeScript.BuyNonConsumableTaxiSign();
                    break;
                }
        }
        main.SaveProgress();
        unshowLevel();
    }

    #region mainLogic

    /// <summary>
    /// The x2 button and its active variant are mutually exclusive and follow whether main.taxi is
    /// already owned.
    /// </summary>
    public void showStore()
	{
		mainUI.SetActive(false);
		levelUI.SetActive(false);
		storeUI.SetActive(true);
		speedUI.SetActive(false);
		powerUI.SetActive(false);
		wheelUI.SetActive(false);
		store_x2_button.SetActive(!main.taxi);
		store_x2_button_active.SetActive(main.taxi);
		inStoreNow = true;
	}

	/// <summary>
	/// Sets inStoreNow so that Escape closes the tutorial through unshowLevel, which is also the
	/// only place that hides tutorialUI.
	/// </summary>
	public void showTutorial()
	{
		mainUI.SetActive(false);
		levelUI.SetActive(false);
		storeUI.SetActive(false);
		speedUI.SetActive(false);
		powerUI.SetActive(false);
		wheelUI.SetActive(false);
		tutorialUI.SetActive(true);
		inStoreNow = true;
	}

	/// <summary>
	/// Fills the three difficulty panels with each car's best distance, target distance and star;
	/// the three loops differ only in the panel and the difficulty index 0, 1 or 2.
	/// </summary>
	public void showLevel()	{
		mainUI.SetActive(false);
		storeUI.SetActive(false);
		speedUI.SetActive(false);
		powerUI.SetActive(false);
		wheelUI.SetActive(false);
		levelUI.SetActive(true);
		selectingLevel = true;

		for (i = 0; i < carNum.Length; i++) {
			// Each id in carNum needs a child at cars/car{id}/dist under the panel; if FindChild
			// returns null, GetComponent throws.
			Text text = EasyButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/dist").GetComponent<Text>();
			// Only positive distances are formatted; anything else shows "--", since the all-#
			// format would print no digits for zero.
			if (main.cars_levels[0][carNum [i]] > 0) {				
				// The spaces in the format group digits in threes and Trim strips leading spaces
				// from unused groups, so 12345 shows as "12 345 M".
				text.text = main.cars_levels[0][carNum [i]].ToString ("### ### ### ### M").Trim ();
			} else {
				text.text = "--";
			}
			Text distStar = EasyButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/dist_star").gameObject.GetComponent<Text>();
			distStar.text = main.carList [carNum [i]].starDist [0].ToString ("### ### ### ### M").Trim ();

			GameObject star = EasyButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/car_star").gameObject;
			// The star shows once the best distance is at least the car's target for this
			// difficulty, and the distance then takes the star text's color.
			if (main.cars_levels[0][carNum [i]] >= main.carList [carNum [i]].starDist [0]) {
				star.SetActive (true);
				text.color = distStar.color;
			} else {
				star.SetActive (false);
			}
		}

		for (i = 0; i < carNum.Length; i++) {
			Text text = MediumButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/dist").GetComponent<Text>();
			// Medium uses difficulty index 1 for both the recorded distance and the target.
			if (main.cars_levels[1][carNum [i]] > 0) {
				text.text = main.cars_levels[1][carNum [i]].ToString ("### ### ### ### M").Trim ();
			} else {
				text.text = "--";
			}
			Text distStar = MediumButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/dist_star").gameObject.GetComponent<Text>();
			distStar.text = main.carList [carNum [i]].starDist [1].ToString ("### ### ### ### M").Trim ();

			GameObject star = MediumButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/car_star").gameObject;
			if (main.cars_levels[1][carNum [i]] >= main.carList [carNum [i]].starDist [1]) {
				star.SetActive (true);
				text.color = distStar.color;
			} else {
				star.SetActive (false);
			}
		}
		for (i = 0; i < carNum.Length; i++) {
			Text text = HardButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/dist").GetComponent<Text>();
			// Hard uses difficulty index 2 in the same way.
			if (main.cars_levels[2][carNum [i]] > 0) {
				text.text = main.cars_levels[2][carNum [i]].ToString ("### ### ### ### M").Trim ();
			} else {
				text.text = "--";
			}
			Text distStar = HardButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/dist_star").gameObject.GetComponent<Text>();
			distStar.text = main.carList [carNum [i]].starDist [2].ToString ("### ### ### ### M").Trim ();

			GameObject star = HardButton.transform.FindChild ("cars/car" + carNum [i].ToString () + "/car_star").gameObject;
			if (main.cars_levels[2][carNum [i]] >= main.carList [carNum [i]].starDist [2]) {
				star.SetActive (true);
				text.color = distStar.color;
			} else {
				star.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Common back action: shows only the main panel and clears both overlay flags; purchases and
	/// Escape also land here.
	/// </summary>
	public void unshowLevel(){
		mainUI.SetActive(true);
		storeUI.SetActive(false);
		levelUI.SetActive(false);
		speedUI.SetActive(false);
		powerUI.SetActive(false);
		wheelUI.SetActive(false);
		tutorialUI.SetActive(false);
		selectingLevel = false;
		inStoreNow = false;
	}

	/// <summary>
	/// main has to be assigned first, because every step after it reads main's settings and car
	/// data.
	/// </summary>
	void Start(){
        // Starting the timer here blocks car switching for the first 0.25 s of the scene.
        lastSelectCar = Time.time;
		// Requires an object named exactly MainController with that component; otherwise this line
		// throws.
		main = GameObject.Find ("MainController").GetComponent <MainController> ();
        storeScript = main.gameObject.GetComponent<InAppStore>();

		if (main.soundOn) {
			soundMixer.SetFloat ("Volume", 0.0f);
			buttonSndOn.SetActive (true);
			buttonSndOff.SetActive (false);
		} else {
			soundMixer.SetFloat ("Volume", -80.0f);
			buttonSndOn.SetActive (false);
			buttonSndOff.SetActive (true);
		}
		if (main.musicOn) {
			musicMixer.SetFloat ("Volume", 0.0f);
			buttonMusicOn.SetActive (true);
			buttonMusicOff.SetActive (false);
		} else {
			musicMixer.SetFloat ("Volume", -80.0f);
			buttonMusicOn.SetActive (false);
			buttonMusicOff.SetActive (true);
		}
		// The int overload of Random.Range excludes the upper bound, so any index of music can be
		// chosen.
		if (music.Length>0) music[UnityEngine.Random.Range(0,music.Length)].Play();

		// Only the selected car's model is active; SelectNext and SelectPrev hide it before
		// showing the next one.
		carList [main.selectedCar].garagePrefab.SetActive (true);
		carList [main.selectedCar].garagePrefab.GetComponent<GameObjectHandler> ().obj.SetActive (main.taxi);

		levelUI.SetActive (false);
		unshowLevel();

        ///count stars
        for (int diff=0; diff <=2; diff++) {
                // Counts across every car in main.carList, not just those in carNum; three cars
                // each past only their easy target give starsSum = 3.
                for (i = 0; i < main.carList.Length; i++) {
                    if (main.cars_levels[diff][i] >= main.carList[i].starDist[diff]) starsSum++;
                }
        }
     
    }

	/// <summary>
	/// Destroys the shared MainController, wipes all PlayerPrefs and reloads the _main scene, so no
	/// in-memory progress survives alongside the deleted saved data.
	/// </summary>
	public void ResetAllData(){
		Destroy (main.gameObject);
		PlayerPrefs.DeleteAll ();
		SceneManager.LoadScene("_main");
	}

    /// <summary>
    /// The difficulty index 0–2 reaches the race only through main.difficult, so it has to be set
    /// before main.StartRace runs.
    /// </summary>
    public void StartRace(int diff)
    {
        main.difficult = diff;
        main.StartRace();
    }

    /// <summary>
    /// These wrappers ignore day and each fix one difficulty, giving buttons a one-argument method
    /// per level.
    /// </summary>
    public void StartRace0 (int day)
    {
        StartRace(0);
    }
    public void StartRace1(int day)
    {
        StartRace(1);
    }
    public void StartRace2(int day)
    {
        StartRace(2);
    }

    #endregion

    #region carsLogic

    /// <summary>
    /// Needs both enough money and starsSum at least partsPrice, but only money is taken. With
    /// moneyPrice 5000, partsPrice 6, money 7000 and starsSum 6 the car is bought and money drops
    /// to 2000; failing does nothing.
    /// </summary>
    public void BuyCar(){
		if (!main.carList [main.selectedCar].bought 
			&& main.carList [main.selectedCar].moneyPrice <= main.money
			&& main.carList [main.selectedCar].partsPrice <= starsSum) {
				main.money -= main.carList [main.selectedCar].moneyPrice;
				main.carList [main.selectedCar].bought = true;
				main.SaveProgress ();
		}
	}

	/// <summary>
	/// Money-only purchase at fullGoldPrice; if the car is already owned or unaffordable, the store
	/// opens instead.
	/// </summary>
	public void BuyCarGold(){
		if (!main.carList [main.selectedCar].bought 
			&& main.carList [main.selectedCar].fullGoldPrice <= main.money) {
				main.money -= main.carList [main.selectedCar].fullGoldPrice;
				main.carList [main.selectedCar].bought = true;
				main.SaveProgress ();
		} else
			showStore ();
	}

	/// <summary>
	/// 0 opens the speed panel, 1 power and 2 wheel; other values change nothing.
	/// </summary>
	public void showCarUpgrade(int upgrade){
		if (upgrade == 0) {
			mainUI.SetActive(false);
			levelUI.SetActive(false);
			storeUI.SetActive(false);
			speedUI.SetActive(true);
			powerUI.SetActive(false);
			wheelUI.SetActive(false);
			inStoreNow = true;
		}
		if (upgrade == 1) {
			mainUI.SetActive(false);
			levelUI.SetActive(false);
			storeUI.SetActive(false);
			speedUI.SetActive(false);
			powerUI.SetActive(true);
			wheelUI.SetActive(false);
			inStoreNow = true;
		}
		if (upgrade == 2) {
			mainUI.SetActive(false);
			levelUI.SetActive(false);
			storeUI.SetActive(false);
			speedUI.SetActive(false);
			powerUI.SetActive(false);
			wheelUI.SetActive(true);
			inStoreNow = true;
		}
	}

	/// <summary>
	/// Spends upgrade parts equal to upgradePrice at the current level, so upgradePrice needs an
	/// entry for each level 0–8. Speed 2 with upgradePrice[2] = 30 and 40 parts leaves 10 parts and
	/// speed 3. It returns to the main panel whether or not the upgrade happened.
	/// </summary>
	public void setCarUpgrade(int upgrade){
		if (upgrade == 0) {
			if (main.carList [main.selectedCar].speedLvl < 9
			    && main.carList [main.selectedCar].upgradeParts >= main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].speedLvl]) {
				main.carList [main.selectedCar].upgradeParts -= main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].speedLvl];
				main.carList [main.selectedCar].speedLvl++;
				main.SaveProgress ();
			}
		}
		if (upgrade == 1) {
			if (main.carList [main.selectedCar].powerLvl < 9
			    && main.carList [main.selectedCar].upgradeParts >= main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].powerLvl]) {
				main.carList [main.selectedCar].upgradeParts -= main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].powerLvl];
				main.carList [main.selectedCar].powerLvl++;
				main.SaveProgress ();
			}
		}
		if (upgrade == 2) {
			if (main.carList [main.selectedCar].wheelLvl < 9
			    && main.carList [main.selectedCar].upgradeParts >= main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].wheelLvl]) {
				main.carList [main.selectedCar].upgradeParts -= main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].wheelLvl];
				main.carList [main.selectedCar].wheelLvl++;
				main.SaveProgress ();
			}
		}
		unshowLevel ();
	}

	/// <summary>
	/// Same levels, paid with money at twice the parts price: upgradePrice[2] = 30 costs 60. A
	/// maxed level or too little money opens the store, and an unknown code just returns to the
	/// main panel.
	/// </summary>
	public void setCarUpgradeGold(int upgrade){
		if (upgrade == 0) {
			if (main.carList [main.selectedCar].speedLvl < 9
			    && main.money >= 2*main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].speedLvl]) {
				main.money -= 2*main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].speedLvl];
				main.carList [main.selectedCar].speedLvl++;
				main.SaveProgress ();
				unshowLevel ();
			} else
				showStore ();
		} else if (upgrade == 1) {
			if (main.carList [main.selectedCar].powerLvl < 9
			    && main.money >= 2*main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].powerLvl]) {
				main.money -= 2*main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].powerLvl];
				main.carList [main.selectedCar].powerLvl++;
				main.SaveProgress ();
				unshowLevel ();
			} else
				showStore ();
		} else if (upgrade == 2) {
			if (main.carList [main.selectedCar].wheelLvl < 9
			    && main.money >= 2*main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].wheelLvl]) {
				main.money -= 2*main.carList[main.selectedCar].upgradePrice[main.carList [main.selectedCar].wheelLvl];
				main.carList [main.selectedCar].wheelLvl++;
				main.SaveProgress ();
				unshowLevel ();
			} else
				showStore ();
		} else
			unshowLevel ();
	}

	/// <summary>
	/// Gives the car id's position in carNum; an id not listed falls back to position 0 so that
	/// cycling continues from the first entry.
	/// </summary>
	int getCarIndex(int car){
		int i = Array.IndexOf (carNum, car);
		if (i != -1)
			return i;
		else
			return 0;
	}

	/// <summary>
	/// Moves to the next id in carNum and wraps at the end: with carNum {0, 2, 5} and car 5
	/// selected, position 2 + 1 = 3 wraps to 0, selecting car 0.
	/// </summary>
	public void SelectNext()
	{
		if (lastSelectCar + 0.25f < Time.time) {
			lastSelectCar = Time.time;
			carList [main.selectedCar].garagePrefab.SetActive (false);

			int i = getCarIndex (main.selectedCar) + 1;
			if (i >= carNum.Length)
				i = 0;
			main.selectedCar = carNum [i];

			carList [main.selectedCar].garagePrefab.SetActive (true);

			carList [main.selectedCar].garagePrefab.GetComponent<GameObjectHandler> ().obj.SetActive (main.taxi);
			// The selection is stored under its own key rather than through main.SaveProgress.
			ZPlayerPrefs.SetInt ("selectedCar", main.selectedCar);
			ZPlayerPrefs.Save ();
		}
	}


	/// <summary>
	/// Moves backward and wraps: with carNum {0, 2, 5} and car 0 selected, position -1 becomes 2,
	/// selecting car 5.
	/// </summary>
	public void SelectPrev()
	{
		if (lastSelectCar + 0.25f < Time.time) {
			lastSelectCar = Time.time;
			carList [main.selectedCar].garagePrefab.SetActive (false);

			int i = getCarIndex (main.selectedCar) - 1;
			if (i < 0)
				i = carNum.Length - 1;

			main.selectedCar = carNum [i];
			carList [main.selectedCar].garagePrefab.SetActive (true);
			carList [main.selectedCar].garagePrefab.GetComponent<GameObjectHandler> ().obj.SetActive (main.taxi);
			ZPlayerPrefs.SetInt ("selectedCar", main.selectedCar);
			ZPlayerPrefs.Save ();
		}
	}

	#endregion

	/// <summary>
	/// Rebuilds the whole garage display from main each frame, which is how results of the button
	/// handlers become visible.
	/// </summary>
	void Update () {
		if (Input.GetKey (KeyCode.Escape) && !isEscape) {
			// Escape first closes any open overlay and only quits from the main panel.
			if (selectingLevel || inStoreNow)
				unshowLevel ();
			else {
				Application.Quit ();
			}
		}
		isEscape = Input.GetKey (KeyCode.Escape);

		// Store prices stay empty strings until the store fills them, and are shown as "--" until
		// then.
		store1000text.text = storeScript.s1000 == string.Empty ? "--" : storeScript.s1000;
		store3500text.text = storeScript.s3500 == string.Empty ? "--" : storeScript.s3500;
		store10000text.text = storeScript.s10000 == string.Empty ? "--" : storeScript.s10000;
		store25000text.text = storeScript.s25000 == string.Empty ? "--" : storeScript.s25000;
		storeTaxiText.text = storeScript.sTaxiSign == string.Empty ? "--" : storeScript.sTaxiSign;

		// The trailing ##0 keeps at least one digit, so zero money shows "0" instead of an empty
		// string.
		moneyTxt.text = main.money.ToString ("### ### ### ### ### ### ##0").Trim();

		carPointsTxt.text = starsSum.ToString ("### ### ### ### ### ### ##0").Trim();

		lockPanel.SetActive(!main.carList [main.selectedCar].bought);

		moneyPriceTxt.text = main.carList [main.selectedCar].moneyPrice.ToString ("### ### ### ### ### ### ##0").Trim();
		partsPriceTxt.text = main.carList [main.selectedCar].partsPrice.ToString ("### ### ### ### ### ### ##0").Trim();

		// Reapplied every frame, so a taxi purchase appears on the car model without reselecting
		// it.
		carList [main.selectedCar].garagePrefab.GetComponent<GameObjectHandler> ().obj.SetActive (main.taxi);
		passengersTxt.text = main.carList [main.selectedCar].passengers.ToString("### ##0");
		// 9.0f forces float division; integer division would give width 0 for every level below 9.
		speedImg.rectTransform.sizeDelta = new Vector2 (
			imgWidth *
			(main.carList [main.selectedCar].speedLvl / 9.0f),
			imgHeight
		);
		powerImg.rectTransform.sizeDelta = new Vector2 (
			imgWidth *
			(main.carList [main.selectedCar].powerLvl / 9.0f),
			imgHeight
		);
		wheelImg.rectTransform.sizeDelta = new Vector2 (
			imgWidth *
			(main.carList [main.selectedCar].wheelLvl / 9.0f),
			imgHeight
		);

		upgradePointsTxt.text = main.carList [main.selectedCar].upgradeParts.ToString ("### ### ### ### ### ### ##0").Trim();

		// Total of the three levels, 0–27, padded to two digits ("05"); it drives the Medium and
		// Hard unlocks below.
		int upgrdPoints = main.carList [main.selectedCar].speedLvl + main.carList [main.selectedCar].powerLvl + main.carList [main.selectedCar].wheelLvl;
		carUpgradePoints.text = upgrdPoints.ToString ("00");

		MediumButton.SetActive(upgrdPoints >= mediumUpdate);
		MediumLocker.SetActive(upgrdPoints < mediumUpdate);

		HardButton.SetActive(upgrdPoints >= hardUpdate);
		HardLocker.SetActive(upgrdPoints < hardUpdate);

		// Below level 9 the next level's parts price and its doubled money price are shown, each
		// turned to disabledColor when the player can't cover it.
		if (main.carList [main.selectedCar].speedLvl < 9) {
			speedButton.SetActive(true);
			speedPriceTxt.text = main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].speedLvl].ToString ("### ##0").Trim();
			speedPriceButtonTxt.text = speedPriceTxt.text;
			speedPriceButtonGoldTxt.text = (main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].speedLvl]*2).ToString ("### ##0").Trim();
			nextSpeedLevel.text = (main.carList [main.selectedCar].speedLvl + 1).ToString ();
			if (main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].speedLvl] > main.carList [main.selectedCar].upgradeParts) {
				speedPriceTxt.color = disabledColor;
				speedPriceButtonTxt.color = disabledColor;
			} else {
				speedPriceTxt.color = upgradePriceColor;
				speedPriceButtonTxt.color = upgradePriceColor;
			}
			if (2 * main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].speedLvl] > main.money)
				speedPriceButtonGoldTxt.color = disabledColor;
			else
				speedPriceButtonGoldTxt.color = upgradePriceColor;
		} else {
			// At level 9 there is no next price, so the text shows "--" and the button is hidden.
			speedPriceTxt.text = "--";
			speedButton.SetActive (false);
		}

		if (main.carList [main.selectedCar].powerLvl < 9) {
			powerButton.SetActive(true);
			powerPriceTxt.text = main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].powerLvl].ToString ("### ##0").Trim();
			powerPriceButtonTxt.text = powerPriceTxt.text;
			powerPriceButtonGoldTxt.text = (2*main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].powerLvl]).ToString ("### ##0").Trim();
			nextPowerLevel.text = (main.carList [main.selectedCar].powerLvl + 1).ToString ();
			if (main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].powerLvl] > main.carList [main.selectedCar].upgradeParts) {
				powerPriceTxt.color = disabledColor;
				powerPriceButtonTxt.color = disabledColor;
			} else {
				powerPriceTxt.color = upgradePriceColor;
				powerPriceButtonTxt.color = upgradePriceColor;
			}
			if (2 * main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].powerLvl] > main.money)
				powerPriceButtonGoldTxt.color = disabledColor;
			else
				powerPriceButtonGoldTxt.color = upgradePriceColor;
		} else {
			powerPriceTxt.text = "--";
			powerButton.SetActive (false);
		}

		if (main.carList [main.selectedCar].wheelLvl < 9) {
			wheelButton.SetActive(true);
			wheelPriceTxt.text = main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].wheelLvl].ToString ("### ##0").Trim();
			wheelPriceButtonTxt.text = wheelPriceTxt.text;
			wheelPriceButtonGoldTxt.text = (2*main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].wheelLvl]).ToString ("### ##0").Trim();
			nextWheelLevel.text = (main.carList [main.selectedCar].wheelLvl + 1).ToString ();
			if (main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].wheelLvl] > main.carList [main.selectedCar].upgradeParts) {
				wheelPriceTxt.color = disabledColor;
				wheelPriceButtonTxt.color = disabledColor;
			} else {
				wheelPriceTxt.color = upgradePriceColor;
				wheelPriceButtonTxt.color = upgradePriceColor;
			}
			if (2 * main.carList [main.selectedCar].upgradePrice [main.carList [main.selectedCar].wheelLvl] > main.money)
				wheelPriceButtonGoldTxt.color = disabledColor;
			else
				wheelPriceButtonGoldTxt.color = upgradePriceColor;
		} else {
			wheelPriceTxt.text = "--";
			wheelButton.SetActive (false);
		}

		// These run after the level checks, so a car that has not been bought hides the upgrade
		// buttons even if a level branch just turned them on; a maxed level keeps its button hidden.
		speedPriceTxt.gameObject.SetActive (main.carList [main.selectedCar].bought);
		powerPriceTxt.gameObject.SetActive (main.carList [main.selectedCar].bought);
		wheelPriceTxt.gameObject.SetActive (main.carList [main.selectedCar].bought);
		speedButton.gameObject.SetActive (main.carList [main.selectedCar].bought && main.carList [main.selectedCar].speedLvl < 9);
		powerButton.gameObject.SetActive (main.carList [main.selectedCar].bought && main.carList [main.selectedCar].powerLvl < 9);
		wheelButton.gameObject.SetActive (main.carList [main.selectedCar].bought && main.carList [main.selectedCar].wheelLvl < 9);

		// An unbought car shows the two buy buttons in place of the upgrade button panel.
		buyButton.SetActive(!main.carList [main.selectedCar].bought);
		buyButtonGold.SetActive(!main.carList [main.selectedCar].bought);
		buttonsPanel.SetActive(main.carList [main.selectedCar].bought);
		if (!main.carList [main.selectedCar].bought) {
			moneyPriceTxt.color = moneyPriceColor;
			partsPriceTxt.color = partsPriceColor;
			// Gold price uses the same digit grouping, trimmed of leading spaces.
			buyButtonGoldTxt.text = main.carList [main.selectedCar].fullGoldPrice.ToString ("### ### ### ###").Trim();
			// Each buy price is checked against its own currency: money for moneyPrice and
			// fullGoldPrice, starsSum for partsPrice.
			if (main.carList [main.selectedCar].moneyPrice > main.money)
				moneyPriceTxt.color = disabledColor;
			else
				moneyPriceTxt.color = moneyPriceColor;
			if (main.carList [main.selectedCar].partsPrice > starsSum)
				partsPriceTxt.color = disabledColor;
			else
				partsPriceTxt.color = partsPriceColor;

			if (main.carList [main.selectedCar].fullGoldPrice > main.money)
				buyButtonGoldTxt.color = disabledColor;
			else
				buyButtonGoldTxt.color = buyButtonGoldColor;
		}
	}
}
