/*
 * Runs one race. Start finds the shared MainController, picks the level for the chosen difficulty,
 * tunes the car's wheels, suspension and motors from its upgrade levels, and sets up three terrain
 * chunks. Update turns the on-screen buttons and the horizontal axis into carControl each frame,
 * drives or brakes the wheel motors, keeps the camera on the target and tracks the best distance.
 * It also shifts the world back when far from the origin and moves the chunk behind the camera
 * ahead. GameOver, PauseGame and the menu handlers freeze time, mute the sound mixer, store bests
 * through MainController and save; the flags started, pressedButton and raceFinished decide which
 * of these steps run.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Audio;

public class CameraFixed : MonoBehaviour
{
    public AudioSource[] music;
    public AudioMixer soundMixer;
    public AudioMixer musicMixer;
    public Transform target;
    public GameObject terrain1;
    public GameObject terrain2;
    public GameObject terrain3;
    /// <summary>
    /// Number of the terrain chunk the camera is on; the chunk behind it is the next one moved
    /// ahead, cycling 2, 3, 1.
    /// </summary>
    private int currentTerrain = 2;
    public Button buttonUp;
    public Button buttonDown;
    public LevelHandler levelEasy;
    public LevelHandler levelMedium;
    public LevelHandler levelHard;

    /// <summary>
    /// Camera x at which the last chunk move happened; it is taken from the camera on the first
    /// frame it reads zero and pulled back 1000 on each world shift.
    /// </summary>
    private float lastPos;
    private WheelJoint2D[] wheels;
    private Rigidbody2D carBody;
    private CarHandler car;
    private GameObject world;
    private GameObject stops;
    private GameObject rearLights;
    private FinishTrigger finish;
    private ParticleSystem smoke;
    /// <summary>
    /// Cached emission module; Unity's module structs forward to the particle system, so setting
    /// enabled on this copy switches the smoke.
    /// </summary>
    private ParticleSystem.EmissionModule em;
    public float carControl;
    public LevelHandler level;
    public RectTransform car_progress_icon;
    public RectTransform fin_pos;
    public GameObject pauseMenu;
    public GameObject resultsMenu;
    private bool started = false;
    public int raceCarParts;
    public int raceUpgradeParts;
    public Text distFinTxt;
    public Text moneyFinTxt;
    public Text carPartsFinTxt;
    public Text upgradePointsFinTxt;
    public GameObject starIcon;
    public GameObject x2Button;
    public GameObject nextButton;
    /// <summary>
    /// Escape-key handling in Update runs only while this is true.
    /// </summary>
    public bool getEscape = false;

    /// <summary>
    /// Shared loop counter for the wheel and motor loops in Start and Update.
    /// </summary>
    private int i;
    private float finishX;
    /// <summary>
    /// Escape key state from the previous frame, so a held key toggles pause only once.
    /// </summary>
    private bool isEscape;
    private bool raceFinished = false;
    /// <summary>
    /// Set on the first frame with non-zero carControl and not cleared here; until then the wheels
    /// are held braked, distance is not tracked and app pauses are ignored.
    /// </summary>
    private bool pressedButton;
    /// <summary>
    /// Furthest forward x reached, in world units relative to distValStart; Mathf.Max keeps it from
    /// ever decreasing.
    /// </summary>
    private float distVal;
    private float distValStart;
    public Text distTxt;
    public Text partsTxt;
    public Text carPartsTxt;
    public Text moneyTxt;
    /// <summary>
    /// Money earned in this race only, shown in the race and results text.
    /// </summary>
    private int moneyAdd;
    public GameObject starIconRace;
    private MainController main;
    public GameObject[] diffFX;
    public SharePic sharePrefab;
    /// <summary>
    /// Picture path produced in GameOver for ShareResults.
    /// </summary>
    private string sharingPNG;
    public GameObject gameUI;

    public void ShareResults()
    {
        // Shares the picture made at GameOver together with fixed text, so it only has a picture
        // after the race has ended.
        NativeShare share = new NativeShare();
        share.Share("Evil Mudu! https://play.google.com/store/apps/details?id=com.telrofen.evilmudu", sharingPNG, string.Empty, string.Empty);
    }

    /// <summary>
    /// Stores the best distance, mutes effects, saves, and then hands the reset to MainController
    /// with the restart flag.
    /// </summary>
    public void ResetGame(bool restart = false)
    {
        pauseMenu.SetActive(false);
        resultsMenu.SetActive(false);

        // World units become displayed metres at 1.5 units each: a distVal of 150 gives 100 M.
        int distInt = Mathf.RoundToInt(distVal / 1.5f);
        if (distInt > main.cars_levels[main.difficult][main.selectedCar])
        {
            main.cars_levels[main.difficult][main.selectedCar] = distInt;
        }

        // -80 dB on the mixer's exposed "Volume" parameter silences effects while menus are open.
        if (main.soundOn)
        {
            soundMixer.SetFloat("Volume", -80);
        }

        main.SaveProgress();
        main.ResetGame(restart);
    }

    public void AddMoney()
    {
        // Fare is passengers times the price per passenger for the difficulty: 3 passengers at 10
        // give 30, or 60 in taxi mode. It is added to both the saved money and this race's total.
        int moneyValue = (main.carList[main.selectedCar].passengers * main.diffPricePerMan[main.difficult]);

        if (main.taxi)
        {
            moneyValue *= 2;
        }
        main.money += moneyValue;

        moneyAdd += moneyValue;
        // The spaces in the format are literal group separators, and Trim removes the ones left
        // over when there are fewer digits.
        moneyTxt.text = moneyAdd.ToString("### ### ### ### ### ### ###").Trim();
    }

    public void NextLevel()
    {
        pauseMenu.SetActive(false);
        resultsMenu.SetActive(false);
        if (main.soundOn)
        {
            soundMixer.SetFloat("Volume", -80);
        }
        main.SaveProgress();
        // The next day is read before main.ResetGame and written after it, so the incremented
        // value is what remains whatever ResetGame does to day.
        int nextDay = main.day + 1;
        main.ResetGame(true);
        main.day = nextDay;
    }

    public void videoAdX2()
    {
        // Does nothing if the rewarded placement is not ready, so the x2 button stays usable.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Only a finished ad pays out: the race's upgrade parts are added to the car's stored count,
    /// the text shows twice the race count, and the button is hidden. A skipped or failed ad leaves
    /// the button visible for another try.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (raceUpgradeParts > 0)
                {
                    main.carList[main.selectedCar].upgradeParts += raceUpgradeParts;
                    upgradePointsFinTxt.text = (2 * raceUpgradeParts).ToString("### ###").Trim();
                }
                x2Button.SetActive(false);
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Failed:
                break;
        }
    }

    /// <summary>
    /// Recovers a stuck car by lifting it 5 units, clearing body and wheel velocities and setting
    /// it upright.
    /// </summary>
    public void CarUp()
    {
        car.gameObject.transform.position = new Vector3(car.gameObject.transform.position.x, car.gameObject.transform.position.y + 5, car.gameObject.transform.position.z);
        carBody.velocity = Vector2.zero;
        carBody.angularVelocity = 0;
        foreach (WheelJoint2D wheel in wheels)
        {
            wheel.connectedBody.velocity = Vector2.zero;
            wheel.connectedBody.angularVelocity = 0;
        }
        car.gameObject.transform.rotation = Quaternion.identity;
    }

    public void GameOver(bool sucsess)
    {
        // raceFinished makes GameOver run once, however many triggers call it.
        if (!raceFinished)
        {
            raceFinished = true;
            gameUI.SetActive(false);
            if (main.soundOn)
            {
                soundMixer.SetFloat("Volume", -80);
            }
            // Each results counter is written only when positive, so a zero keeps the menu's
            // existing text.
            if (raceCarParts > 0)
            {
                carPartsFinTxt.text = raceCarParts.ToString("### ###").Trim();
            }
            if (raceUpgradeParts > 0)
            {
                upgradePointsFinTxt.text = raceUpgradeParts.ToString("### ###").Trim();
            }
            if (moneyAdd > 0)
            {
                moneyFinTxt.text = moneyAdd.ToString("### ### ### ### ### ### ###").Trim();
            }

            int distInt = Mathf.RoundToInt(distVal / 1.5f);

            // Yellow marks reaching the car's star distance for this difficulty; otherwise only
            // the target part is yellow.
            if (distInt >= main.carList[main.selectedCar].starDist[main.difficult])
            {
                distFinTxt.text = "<color=yellow><size=40>" + distInt.ToString("### ### ### ### ### ##0 M").Trim()
                    + "</size><size=25> / " + (main.carList[main.selectedCar].starDist[main.difficult]).ToString("### ### ### ### ### ##0 M").Trim() + "</size></color>";
            }
            else
            {
                distFinTxt.text = "<size=40>" + distInt.ToString("### ### ### ### ### ##0 M").Trim() + "</size><color=yellow>" +
                    "<size=25> / " + (main.carList[main.selectedCar].starDist[main.difficult]).ToString("### ### ### ### ### ##0 M").Trim() + "</size></color>";
            }

            if (distInt > main.cars_levels[main.difficult][main.selectedCar])
            {
                main.cars_levels[main.difficult][main.selectedCar] = distInt;
            }
            // The star shows if this run or the stored best, which was just updated, reaches the
            // star distance.
            if (distInt >= main.carList[main.selectedCar].starDist[main.difficult] || main.cars_levels[main.difficult][main.selectedCar] >= main.carList[main.selectedCar].starDist[main.difficult])
            {
                starIcon.SetActive(true);
            }

            // Next appears only on success, and x2 is hidden when there are no upgrade parts to
            // double.
            nextButton.SetActive(sucsess);
            if (raceUpgradeParts == 0)
            {
                x2Button.SetActive(false);
            }
            resultsMenu.SetActive(true);
            main.SaveProgress();
            sharePrefab.gameObject.SetActive(true);
            // The share picture is built from distance, difficulty and car before time is frozen.
            sharingPNG = sharePrefab.PleaseMakePicForSharing(distInt, main.difficult, main.selectedCar);
            // A timeScale of 0 stops physics and Update's time-based motion; Update's Escape
            // handling treats it as paused or finished.
            Time.timeScale = 0f;
        }
    }

    public void PauseGame()
    {
        pauseMenu.SetActive(true);
        Time.timeScale = 0f;
        if (main.soundOn)
        {
            soundMixer.SetFloat("Volume", -80);
        }
    }

    /// <summary>
    /// Sound is restored to 0 dB only when enabled; the music mixer is not touched by pause or
    /// unpause.
    /// </summary>
    public void UnpauseGame()
    {
        pauseMenu.SetActive(false);
        Time.timeScale = 1f;
        if (main.soundOn)
        {
            soundMixer.SetFloat("Volume", 0);
        }
    }

    /// <summary>
    /// Unity calls this both when the app is paused and when it resumes; the flag is ignored, so
    /// either call opens the pause menu once driving has started.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pressedButton)
        {
            PauseGame();
        }
    }

    void Start()
    {
        if (music.Length > 0)
        {
            // The int overload of Random.Range excludes the upper bound, so any track index is
            // valid.
            music[Random.Range(0, music.Length)].Play();
        }

        pauseMenu.SetActive(false);
        resultsMenu.SetActive(false);
        main = GameObject.Find("MainController").GetComponent<MainController>();

        //setup levels
        if (main.soundOn)
        {
            soundMixer.SetFloat("Volume", 0);
        }
        if (main.musicOn)
        {
            musicMixer.SetFloat("Volume", 0);
        }
        // Difficulty 0 and 1 pick easy and medium; any other value picks hard.
        if (main.difficult ==  0)
        {
            level = levelEasy;
        }
        else if (main.difficult == 1)
        {
            level = levelMedium;
        }
        else
        {
            level = levelHard;
        }
        // diffFX needs an entry at the difficulty index; an empty slot is skipped.
        if (diffFX[main.difficult])
        {
            diffFX[main.difficult].SetActive(true);
        }
        level.initLevel();

        world = GameObject.Find("World");

        finish = GameObject.Find("Finish").GetComponent<FinishTrigger>();
        finish.active = false;
        // The finish trigger gets the same fare value that AddMoney pays.
        finish.particles = main.carList[main.selectedCar].passengers * main.diffPricePerMan[main.difficult];

        if (target)
        {
            // Distance is measured from the target's starting x.
            distValStart = target.position.x;
            car = target.gameObject.GetComponent<CarHandler>();
            wheels = target.gameObject.GetComponentsInChildren<WheelJoint2D>();
            carBody = target.gameObject.GetComponent<Rigidbody2D>();
            carBody.centerOfMass = car.centerOfMass;
            //wheels
            stops = GameObject.Find("stops");
            rearLights = GameObject.Find("rearLights");
            // wheels[i] is paired with car.Motors[i] here and in Update, so Motors needs at least
            // as many entries as there are wheel joints.
            for (i = 0; i < wheels.Length; i++)
            {
                WheelJoint2D wheel = wheels[i];
                PhysicsMaterial2D matirial = new PhysicsMaterial2D();

                //set friction
                matirial.friction = Mathf.Lerp(car.wheelMin, car.wheelMax, car.upgradeCurve.Evaluate(car.wheelLvl / 9f));
                matirial.bounciness = 0;
                wheel.connectedBody.gameObject.GetComponent<CircleCollider2D>().sharedMaterial = matirial;

                //set supension
                wheel.anchor = new Vector2(wheel.anchor.x, Mathf.Lerp(car.Motors[i].anchors.x, car.Motors[i].anchors.y, car.upgradeCurve.Evaluate(car.wheelLvl / 9f)));
                JointSuspension2D supension = wheel.suspension;
                supension.dampingRatio = Mathf.Lerp(car.Motors[i].damping.x, car.Motors[i].damping.y, car.upgradeCurve.Evaluate(car.wheelLvl / 9f));
                supension.frequency = Mathf.Lerp(car.Motors[i].frequency.x, car.Motors[i].frequency.y, car.upgradeCurve.Evaluate(car.wheelLvl / 9f));
                // JointSuspension2D is a struct, so the changed copy must be assigned back to take
                // effect.
                wheel.suspension = supension;
            }

            for (i = 0; i < car.Motors.Length; i++)
            {
                // Abs makes the stored speed non-negative, and Update applies the direction from
                // carControl's sign.
                car.Motors[i].speed = Mathf.Lerp(Mathf.Abs(car.speedMin), Mathf.Abs(car.speedMax), car.upgradeCurve.Evaluate(car.speedLvl / 9f));
                car.Motors[i].power = Mathf.Lerp(car.powerMin, car.powerMax, car.upgradeCurve.Evaluate(car.powerLvl / 9f));
            }
        }
        // All three chunks share the level's props pool, materials, curves and difficulty so that
        // recycled chunks look alike.
        level.props.gameObject.SetActive(true);
        terrain1.GetComponent<MeshGen>().propsPool = level.props;
        terrain1.GetComponent<MeshGen>().material = level.terrainMaterial;
        terrain1.GetComponent<MeshGen>().physicMaterial = level.physicMaterial;
        terrain1.GetComponent<MeshGen>().difficult = main.difficult;
        terrain1.GetComponent<MeshGen>().curve1 = level.curve1;
        terrain1.GetComponent<MeshGen>().curve2 = level.curve2;

        terrain2.GetComponent<MeshGen>().propsPool = level.props;
        terrain2.GetComponent<MeshGen>().material = level.terrainMaterial;
        terrain2.GetComponent<MeshGen>().physicMaterial = level.physicMaterial;
        terrain2.GetComponent<MeshGen>().difficult = main.difficult;
        terrain2.GetComponent<MeshGen>().curve1 = level.curve1;
        terrain2.GetComponent<MeshGen>().curve2 = level.curve2;

        terrain3.GetComponent<MeshGen>().propsPool = level.props;
        terrain3.GetComponent<MeshGen>().material = level.terrainMaterial;
        terrain3.GetComponent<MeshGen>().physicMaterial = level.physicMaterial;
        terrain3.GetComponent<MeshGen>().difficult = main.difficult;
        terrain3.GetComponent<MeshGen>().curve1 = level.curve1;
        terrain3.GetComponent<MeshGen>().curve2 = level.curve2;

        // Only terrain1 is queued here; the other chunks regenerate when Update moves them ahead.
        terrain1.GetComponent<MeshGen>().GenerateHeightmapQueue();

        GameObject smoke_torque = GameObject.Find("smoke_torque");
        if (smoke_torque)
        {
            smoke = smoke_torque.GetComponent<ParticleSystem>();
            em = smoke.emission;
        }

        EvilMudu evilMudu = GameObject.Find("EvilMudu").GetComponent<EvilMudu>();
        evilMudu.speed = level.EvilMuduSpeed;
        evilMudu.speedInc = level.EvilMuduAcc;

        // Starts the distance readout at 0 M against the star distance.
        distTxt.text = "<size=30>0 M</size><color=yellow><size=25> / " + (main.carList[main.selectedCar].starDist[main.difficult]).ToString("### ### ### ### ### ##0 M").Trim() + "</size></color>";
        if (main.cars_levels[main.difficult][main.selectedCar] >= main.carList[main.selectedCar].starDist[main.difficult])
        {
            starIconRace.SetActive(true);
        }
        // Set last so Update's race logic runs only after setup is done.
        started = true;
    }

    private void Update()
    {
        // Escape acts only on the frame it goes down, using isEscape from the previous frame,
        // which is updated at the end of Update.
        if (getEscape == true && Input.GetKey(KeyCode.Escape) == true)
        {
            if (isEscape == false)
            {
                // With time frozen, Escape leaves the results screen or resumes; otherwise it
                // pauses.
                if (Time.timeScale == 0)
                {
                    if (raceFinished == true)
                    {
                        ResetGame();
                    }
                    else
                    {
                        UnpauseGame();
                    }
                }
                else
                {
                    PauseGame();
                }
            }
        }
        if (raceFinished == false && started == true)
        {
            if (pressedButton)
            {
                partsTxt.text = raceUpgradeParts.ToString("### ##0").Trim();
                carPartsTxt.text = raceCarParts.ToString("### ##0").Trim();

                // Going backwards never lowers the distance, since only a larger x - start
                // replaces distVal.
                distVal = Mathf.Max(distVal, (target.position.x - distValStart));
                int distInt = Mathf.RoundToInt(distVal / 1.5f);

                if (distInt >= main.carList[main.selectedCar].starDist[main.difficult] || (main.cars_levels[main.difficult][main.selectedCar] >= main.carList[main.selectedCar].starDist[main.difficult]))
                {
                    distTxt.text = "<color=yellow><size=30>" + distInt.ToString("### ### ### ### ### ##0 M").Trim() + "</size><size=25> / " + (main.carList[main.selectedCar].starDist[main.difficult]).ToString("### ### ### ### ### ##0 M").Trim() + "</size></color>";
                    starIconRace.SetActive(true);
                }
                else
                {
                    distTxt.text = "<size=30>" + distInt.ToString("### ### ### ### ### ##0 M").Trim() +
                        "</size><color=yellow><size=25> / " + (main.carList[main.selectedCar].starDist[main.difficult]).ToString("### ### ### ### ### ##0 M").Trim() + "</size></color>";
                }
            } 
            //infinite level
            if (target)
            {
                // Past x 1000 the world is moved back 1000 units, and distValStart, lastPos and
                // the level's wire positions are shifted by the same amount. This keeps
                // coordinates small while distance and chunk tracking stay continuous, provided
                // the target moves with the world.
                if (gameObject.transform.position.x > 1000)
                {
                    distValStart -= 1000;
                    lastPos -= 1000;
                    world.transform.position = new Vector3(world.transform.position.x - 1000, world.transform.position.y, world.transform.position.z);

                    var particleMovers = world.GetComponentsInChildren<ParticleMover>();
                    foreach (var particleMover in particleMovers)
                    {
                        particleMover.MoveParticles(new Vector3(-1000, 0, 0));
                    }

                    level.wire1pos = new Vector3(level.wire1pos.x - 1000, level.wire1pos.y, level.wire1pos.z);
                    level.wire2pos = new Vector3(level.wire2pos.x - 1000, level.wire2pos.y, level.wire2pos.z);
                }

                //move car
                carControl = 0;
                // Down is checked after up, so -1 wins when both are held.
                if (buttonUp.GetComponent<ButtonHandler>().isPressed || Input.GetAxis("Horizontal") > 0)
                {
                    carControl = 1;
                }

                if (buttonDown.GetComponent<ButtonHandler>().isPressed || Input.GetAxis("Horizontal") < 0)
                {
                    carControl = -1;
                }

                if (stops != null)
                {
                    // Input against the direction of travel counts as braking: brake lights on and
                    // smoke off.
                    if ((carControl < 0 && carBody.velocity.x > 0) || (carControl > 0 && carBody.velocity.x < 0))
                    {
                        stops.SetActive(true);
                        if (smoke)
                        {
                            em.enabled = false;
                        }
                    }
                    else
                    {
                        stops.SetActive(false);
                        if (smoke)
                        {
                            em.enabled = true;
                        }
                    }
                }
                if (rearLights != null)
                {
                    // Rear lights show only while reversing, meaning backward input with backward
                    // velocity.
                    if (carControl < 0)
                    {
                        if (carBody.velocity.x < 0)
                        {
                            rearLights.SetActive(true);
                        }
                        else
                        {
                            rearLights.SetActive(false);
                        }
                    }
                    else
                    {
                        rearLights.SetActive(false);
                    }
                }

                if (carControl != 0)
                {
                    pressedButton = true;
                    //add to wheel
                    bool onRoad = false;
                    // The car counts as grounded if any wheel reports onRoad.
                    for (i = 0; i < wheels.Length; i++)
                    {
                        WheelJoint2D wheel = wheels[i];
                        if (wheel.connectedBody.gameObject.GetComponent<WheelHandler>().onRoad == true)
                        {
                            onRoad = true;
                        }

                        wheel.connectedBody.angularDrag = 0;
                        // Against the motion, the motor targets speed 0 at full power, which acts
                        // as a brake on every wheel.
                        if ((carBody.velocity.x > 0 && carControl < 0) || (carBody.velocity.x < 0 && carControl > 0))
                        {
                            JointMotor2D motor = wheel.motor;
                            motor.motorSpeed = 0;
                            motor.maxMotorTorque = car.Motors[i].power;
                            wheel.motor = motor;
                            wheel.useMotor = true;
                        }
                        else if (car.Motors[i].useMotor == true)
                        {
                            JointMotor2D motor = wheel.motor;
                            // Only wheels marked useMotor are driven, at the upgraded speed with
                            // its sign taken from carControl; the others spin freely.
                            motor.motorSpeed = -car.Motors[i].speed * carControl;
                            motor.maxMotorTorque = car.Motors[i].power;
                            wheel.motor = motor;
                            wheel.useMotor = true;
                        }
                        else
                        {
                            wheel.useMotor = false;
                        }
                    }

                    // Input also tilts the body, with angularSpeed[0] for forward and [1] for
                    // backward. At 60 fps a value of 300 adds 5 per frame in the air and 1.25 on
                    // the road.
                    if (onRoad == false)
                    {
                        if (carControl > 0)
                        {
                            carBody.angularVelocity += car.angularSpeed[0] * Time.deltaTime;
                        }
                        else
                        {
                            carBody.angularVelocity += car.angularSpeed[1] * Time.deltaTime;
                        }
                    }
                    else
                    {
                        if (carControl > 0)
                        {
                            carBody.angularVelocity += car.angularSpeed[0] * Time.deltaTime * 0.25f;
                        }
                        else
                        {
                            carBody.angularVelocity += car.angularSpeed[1] * Time.deltaTime * 0.25f;
                        }
                    }
                }
                else
                {
                    // With no input the wheels get angular drag 10 and free motors, so the car
                    // coasts and slows.
                    for (i = 0; i < wheels.Length; i++)
                    {
                        WheelJoint2D wheel = wheels[i];
                        wheel.connectedBody.angularDrag = 10;
                    }
                    if (smoke)
                    {
                        em.enabled = false;
                    }

                    foreach (WheelJoint2D wheel in wheels)
                    {
                        wheel.useMotor = false;
                    }
                }
                // The camera follows the target in x and y and keeps its own depth.
                transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
            }
            if (lastPos == 0)
            {
                lastPos = gameObject.transform.position.x;
            }
            if (terrain1 && terrain2 && terrain3)
            {
                // A chunk moves once the camera is within 20 units of the next boundary. With
                // size.x 100 and lastPos 0, passing x 80 moves the chunk behind by 300, advances
                // its index by 3 and sets lastPos to 100.
                if (gameObject.transform.position.x - lastPos > level.size.x - 20)
                {
                    lastPos += level.size.x;
                    if (currentTerrain == 1)
                    {
                        terrain3.transform.position = new Vector3(terrain3.transform.position.x + level.size.x * 3, terrain3.transform.position.y, terrain3.transform.position.z);
                        terrain3.GetComponent<MeshGen>().currentIndex += 3;
                        terrain3.GetComponent<MeshGen>().GenerateHeightmap();
                        currentTerrain = 2;
                    }
                    else if (currentTerrain == 2)
                    {
                        terrain1.transform.position = new Vector3(terrain1.transform.position.x + level.size.x * 3, terrain1.transform.position.y, terrain1.transform.position.z);
                        terrain1.GetComponent<MeshGen>().currentIndex += 3;
                        terrain1.GetComponent<MeshGen>().GenerateHeightmap();
                        currentTerrain = 3;
                    }
                    else if (currentTerrain == 3)
                    {
                        terrain2.transform.position = new Vector3(terrain2.transform.position.x + level.size.x * 3, terrain2.transform.position.y, terrain2.transform.position.z);
                        terrain2.GetComponent<MeshGen>().currentIndex += 3;
                        terrain2.GetComponent<MeshGen>().GenerateHeightmap();
                        currentTerrain = 1;
                    }
                }
            }
        }
        if (started == true)
        {
            isEscape = Input.GetKey(KeyCode.Escape);
            // Before the first input, every wheel motor holds speed 0 at full power, so the car
            // stays braked at the start.
            if (pressedButton == false)
            {
                for (i = 0; i < wheels.Length; i++)
                {
                    WheelJoint2D wheel = wheels[i];
                    JointMotor2D motor = wheel.motor;
                    motor.motorSpeed = 0;
                    motor.maxMotorTorque = car.Motors[i].power;
                    wheel.motor = motor;
                    wheel.useMotor = true;

                    if (stops != null)
                    {
                        stops.SetActive(true);
                    }
                }
            }
        }
    }
}
