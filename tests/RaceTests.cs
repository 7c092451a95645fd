/*
 * Drives races through typed input: button press and release, move, touch of named triggers, hit,
 * key, suspend and frame steps. Each test then checks the car, track, pickups, chaser, results or
 * pause screens. Helper properties read the driven car and its wheels from the camera's target.
 * CaughtPastTheStar is the shared setup for the results tests.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
    static CarHandler Driven { get { return Cam.target.GetComponent<CarHandler>(); } }

    static WheelJoint2D[] Wheels { get { return Cam.target.GetComponents<WheelJoint2D>(); } }

    static EvilMudu Chaser { get { return Find<EvilMudu>("EvilMudu"); } }

    /// <summary>
    /// Spawned copies carry Unity's (Clone) suffix, so this counts the copies of one prefab.
    /// </summary>
    static int Active(string name)
    {
        return Commands.All(true).Count(g => g.name == name + "(Clone)");
    }

    void Levels(int speed, int power, int wheel)
    {
        Main.carList[0].speedLvl = speed;
        Main.carList[0].powerLvl = power;
        Main.carList[0].wheelLvl = wheel;
    }

    [Theory]
    [InlineData(0, "levelEasy")]
    [InlineData(1, "levelMedium")]
    [InlineData(2, "levelHard")]
    public void ARaceSetsUpTheLevelTheCarTheTrackAndTheChaser(int difficulty, string level)
    {
        Levels(5, 6, 4);
        Race(difficulty);
        Assert.Same(Find<LevelHandler>(level), Cam.level);
        Assert.Equal("car0(Clone)", Cam.target.name);
        Assert.Equal(5, Driven.speedLvl);
        // Stats scale linearly with level out of 9: speed 5 gives 1000 + 4000 × 5/9 ≈ 3222, and
        // power 6 gives 150 + 600 × 6/9 = 550.
        Assert.Equal(Mathf.Lerp(1000, 5000, 5 / 9f), Driven.Motors[1].speed);
        Assert.Equal(Mathf.Lerp(150, 750, 6 / 9f), Driven.Motors[0].power);
        WheelJoint2D wheel = Wheels[0];
        // Wheel level 4 scales grip, damping and anchor height the same way, e.g. friction 0.2 +
        // 1.3 × 4/9 ≈ 0.778.
        Assert.Equal(Mathf.Lerp(0.2f, 1.5f, 4 / 9f), wheel.connectedBody.GetComponent<CircleCollider2D>().sharedMaterial.friction, 4);
        Assert.Equal(Mathf.Lerp(0.5f, 0.83f, 4 / 9f), wheel.suspension.dampingRatio, 4);
        Assert.Equal(Mathf.Lerp(-0.34f, -0.3f, 4 / 9f), wheel.anchor.y, 4);
        foreach (string chunk in new[] { "terrain1", "terrain2", "terrain3" })
        {
            Assert.Equal(32, Find<EdgeCollider2D>(chunk).points.Length);
        }
        Assert.True(Active("upgradePart") + Active("carPart") > 0);
        Assert.True(Active("pole") > 0);
        Assert.Equal(Cam.level.EvilMuduSpeed, Chaser.speed);
        Assert.True(Cam.diffFX[difficulty].activeSelf);
    }

    [Fact]
    public void DrivingDrivesTheMotorsBrakesLightsSmokeSpinAndSounds()
    {
        Race();
        // Before the first input every wheel is held: its motor is on with speed 0 and the full
        // power as torque, and the stop lights are lit.
        Assert.All(Wheels, w => Assert.True(w.useMotor && w.motor.motorSpeed == 0 && w.motor.maxMotorTorque == Driven.Motors[0].power));
        Assert.True(Shown("stops"));

        Do("press buttonUp");
        Assert.All(Wheels, w => Assert.Equal(-Driven.Motors[0].speed, w.motor.motorSpeed));
        Assert.False(Shown("stops"));
        Assert.True(Find<ParticleSystem>("smoke_torque").emission.enabled);
        float spin = Cam.target.GetComponent<Rigidbody2D>().angularVelocity;
        Do("move 5");
        // The expected spin gain is 300 × 0.02 = 6 on top of the reading taken before the move.
        Assert.Equal(spin + 300 * 0.02f, Cam.target.GetComponent<Rigidbody2D>().angularVelocity, 3);
        Assert.True(Find<EngineSound>("car0(Clone)").rpm > 0);

        Do("hit 15");
        // hit 15 is expected to leave the body's collision sound silent while the rear wheel plays
        // at 0.25, and to raise dust.
        Assert.Equal(0f, Driven.collSnd.volume);
        Assert.Equal(0.25f, Find<WheelHandler>("wheelRear").collSnd.volume, 4);
        Assert.True(Find<ParticleSystem>("dust").particleCount > 0);

        // Braking stops the motors and lights the stops; the rear lights only come on once the car
        // rolls backwards.
        Do("release buttonUp", "press buttonDown");
        Assert.All(Wheels, w => Assert.Equal(0f, w.motor.motorSpeed));
        Assert.True(Shown("stops"));
        Assert.False(Shown("rearLights"));
        Assert.False(Find<ParticleSystem>("smoke_torque").emission.enabled);
        Do("move -5");
        Assert.True(Shown("rearLights"));

        Do("release buttonDown");
        // Releasing every button frees the wheels, and each wheel body gets angular drag 10
        // instead.
        Assert.All(Wheels, w => Assert.False(w.useMotor));
        Assert.Equal(10f, Wheels[0].connectedBody.angularDrag);
    }

    [Fact]
    public void ACarWithoutStopLightsParksEveryWheel()
    {
        // Renaming the child on the prefab leaves the spawned car without stops; the parked hold
        // must still reach every wheel.
        Car.carPrefab.transform.Find("stops").name = "noStops";
        Race();
        Assert.All(Wheels, w => Assert.True(w.useMotor && w.motor.maxMotorTorque == Driven.Motors[0].power));
    }

    [Fact]
    public void TheDistanceAndStarFollowTheFurthestPoint()
    {
        Race();
        Do("press buttonUp", "move 150");
        // The text follows the furthest point: no star before 300 M, yellow with the star from
        // then on, and unchanged after backing up.
        Assert.StartsWith("<size=30>100 M</size>", Text("distTxt"));
        Assert.False(Shown("starIconRace"));
        Do("move 300");
        Assert.StartsWith("<color=yellow><size=30>300 M</size><size=25> / 300 M", Text("distTxt"));
        Assert.True(Shown("starIconRace"));
        Do("move -50");
        Assert.StartsWith("<color=yellow><size=30>300 M", Text("distTxt"));
    }

    [Fact]
    public void TheTrackLoopsItsChunksAndTheWorldRecentres()
    {
        Race();
        MeshGen first = Find<MeshGen>("terrain1");
        float x = first.transform.position.x;
        Do("press buttonUp", "move 45");
        // Chunks are 64 wide and three are in the loop, so the chunk that falls behind jumps 3 ×
        // 64 ahead and its index grows by three.
        Assert.Equal(x + 3 * 64, first.transform.position.x);
        Assert.Equal(3, first.currentIndex);
        Do("move 64");
        Assert.Equal(4, Find<MeshGen>("terrain2").currentIndex);

        Do("move 920");
        string dist = Text("distTxt");
        // Within two frames the world is shifted back by 1000, bringing the camera under 1000,
        // while the distance text stays the same.
        Do("frames 2");
        Assert.Equal(-1000f, GameObject.Find("World").transform.position.x);
        Assert.True(Cam.transform.position.x < 1000);
        Assert.Equal(dist, Text("distTxt"));
    }

    [Fact]
    public void PickupsPayAndReturnToTheirPoolsAndPolesGetWires()
    {
        Levels(5, 5, 0);
        Race(1);
        ObjectPool pool = Find<ObjectPool>("coinsPool");
        // A coin is taken from coinsPool and activated by hand so there is one to touch.
        pool.giveMe(0, null, 0).gameObject.SetActive(true);
        int parts = Active("upgradePart"), carParts = Active("carPart");
        Do("press buttonUp", "touch coin", "touch upgradePart", "touch carPart");
        Assert.Equal(1, (int)Main.money);
        Assert.Equal(1, (int)Car.upgradeParts);
        Assert.Equal(1, Main.carParts);
        // Each pickup adds one to the saved totals and to the race's own counters, and its copy
        // leaves the track.
        Assert.Equal((1, 1), (Cam.raceUpgradeParts, Cam.raceCarParts));
        Assert.Equal((parts - 1, carParts - 1), (Active("upgradePart"), Active("carPart")));
        Assert.Equal("1", Text("partsTxt"));
        // At least one pole has wires hung: wire1's point 4 is set, and wire2 sags with point 2
        // below half the height of point 4.
        Assert.Contains(Object.FindObjectsOfType<StolbHandler>(), p => p.wire1.GetPosition(4) != Vector3.zero && p.wire2.GetPosition(2).y < p.wire2.GetPosition(4).y / 2);
    }

    [Fact]
    public void TheFinishPaysOnceAndTwiceWithTheTaxiSign()
    {
        Main.taxi = true;
        Race();
        Do("press buttonUp");
        Do(Enumerable.Repeat("move 64", 31).ToArray());
        Do("touch Finish", "touch Finish");
        // Two touches of the finish are expected to pay only once, 80 with the taxi sign on.
        Assert.Equal(80, (int)Main.money);
        Assert.Equal("80", Text("moneyTxt"));
    }

    [Fact]
    public void TheChaserStartsKeepsUpDimsTheLightAndCatches()
    {
        Race();
        Do("frames 50");
        // The chaser waits at x = -40 through the parked start, then holds carOffset behind the
        // car once it moves.
        Assert.Equal(-40f, Chaser.transform.position.x);
        Do("press buttonUp", "move 20");
        Assert.Equal(Cam.target.position.x - Chaser.carOffset, Chaser.transform.position.x, 1);
        Do("move -50");
        Assert.True(Chaser.dirLight.intensity < 0.9f);
        Assert.False(Shown("resultsMenu"));
        Do("frames 400");
        Assert.True(Shown("resultsMenu"));
        Assert.False(Shown("gameUI"));
        // The catch ends the race: results shown, game UI hidden and time stopped.
        Assert.Equal(0f, Time.timeScale);
    }

    // Drives past the star, picks an upgrade part, then lets the chaser catch the car.
    void CaughtPastTheStar()
    {
        Race();
        Do("press buttonUp", "move 460", "touch upgradePart", "move -80", "frames 2");
    }

    [Fact]
    public void ResultsShowTheRaceSaveTheBestAndWriteTheSharePicture()
    {
        CaughtPastTheStar();
        // The furthest point, 307, is reported and saved as car 0's day-0 best, not the later
        // position.
        Assert.StartsWith("<color=yellow><size=40>307 M</size><size=25> / 300 M", Text("distFinTxt"));
        Assert.True(Shown("starIcon"));
        Assert.Equal("1", Text("upgradePointsFinTxt"));
        Assert.True(Shown("x2Button"));
        // The race was lost, so only the x2 offer for the collected part shows, not the next-level
        // button.
        Assert.False(Shown("nextButton"));
        Assert.False(Shown("sharePrefab"));
        Assert.Equal(307, PlayerPrefsX.GetIntArray("day_0_cars")[0]);
        // share.png is written into the test's save folder and must begin with a fixed four-byte
        // header.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(dir, "share.png")).Take(4));
    }

    [Fact]
    public void ResultsWithoutPartsOrStarHideX2AndTheStar()
    {
        Race();
        Do("press buttonUp", "move 30", "move -80", "frames 2");
        Assert.StartsWith("<size=40>20 M</size>", Text("distFinTxt"));
        Assert.False(Shown("starIcon"));
        Assert.False(Shown("x2Button"));
    }

    [Fact]
    public void TheX2VideoCreditsThePartsAgain()
    {
        CaughtPastTheStar();
        Do("click x2Button");
        // x2 credits the race's one part again, so the car holds 2, and the offer is then gone.
        Assert.Equal(2, (int)Car.upgradeParts);
        Assert.Equal("2", Text("upgradePointsFinTxt"));
        Assert.False(Shown("x2Button"));
    }

    [Fact]
    public void SharingHandsThePictureAndTextToTheShareSheet()
    {
        CaughtPastTheStar();
        // Cleared first so the assert proves that this click set the path.
        NativeShare.lastFilePath = null;
        Do("click ShareResults");
        Assert.Equal(Path.Combine(dir, "share.png"), NativeShare.lastFilePath);
        Assert.NotEmpty(NativeShare.lastBody);
    }

    [Fact]
    public void PauseAndResumeByButtonEscapeAndSuspend()
    {
        Race();
        Do("suspend");
        // Suspending while parked before the first input does not pause; once driving has started
        // it does.
        Assert.False(Shown("pauseMenu"));
        Do("click PauseGame");
        Assert.True(Shown("pauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        // Pausing stops time and mutes the race mixer at -80.
        Assert.True(Cam.soundMixer.GetFloat("Volume", out float volume) && volume == -80f);
        Do("click UnpauseGame");
        Assert.False(Shown("pauseMenu"));
        Assert.Equal(1f, Time.timeScale);
        Do("key Escape");
        Assert.True(Shown("pauseMenu"));
        Do("key Escape");
        Assert.False(Shown("pauseMenu"));
        Do("press buttonUp", "suspend");
        Assert.True(Shown("pauseMenu"));
    }

    [Fact]
    public void EscapeOnTheResultsGoesBackToTheGarage()
    {
        CaughtPastTheStar();
        Do("key Escape", "frames 120");
        Assert.True(Shown("Garage"));
    }

    [Fact]
    public void LeavingSavesTheBestRestartRacesAgainAndNextLevelAddsADay()
    {
        Race();
        // Leaving through ResetGame saves the best distance, here 100, and returns to the garage.
        Do("press buttonUp", "move 150", "click PauseGame", "click ResetGame", "frames 120");
        Assert.True(Shown("Garage"));
        Assert.Equal(100, PlayerPrefsX.GetIntArray("day_0_cars")[0]);

        Race();
        CameraFixed first = Cam;
        Do("click PauseGame", "click Restart", "frames 120");
        Assert.False(first);
        Assert.NotNull(Cam);

        int day = Main.day;
        // Called directly to reach the win state; next then raises both the saved day and the new
        // level's day by one.
        Cam.GameOver(true);
        Assert.True(Shown("nextButton"));
        Do("click nextButton", "frames 120");
        Assert.Equal(day + 1, Main.day);
        Assert.Equal(day + 1, Cam.level.day);
    }

    [Fact]
    public void CarUpLiftsTheCarAndClearsItsMotion()
    {
        Race();
        Do("press buttonUp", "move 10 1");
        Vector3 p = Cam.target.position;
        Do("click CarUp");
        // CarUp lifts the car 5 units and clears its velocity, wheel spin and rotation.
        Assert.Equal(p.y + 5, Cam.target.position.y);
        Assert.Equal(Vector2.zero, Cam.target.GetComponent<Rigidbody2D>().velocity);
        Assert.All(Wheels, w => Assert.Equal(0f, w.connectedBody.angularVelocity));
        Assert.Equal(Quaternion.identity, Cam.target.rotation);
    }

    [Fact]
    public void TheCameraTiltsWhenTheRoadEntersTheLookUpTriggerAndBackOnLeavingTheOther()
    {
        Race();
        Transform eye = Find<Transform>("Camera");
        eye.localRotation = Quaternion.Euler(new Vector3(10, 20, 0));
        Do("touch lookUp", "frames 60");
        Assert.Equal(10f, eye.localRotation.eulerAngles.x, 2);
        Assert.Equal(20f, eye.localRotation.eulerAngles.y, 2);
        // Only z changes; eulerAngles wraps into [0, 360), so 346 is a tilt of -14 degrees.
        Assert.Equal(346f, eye.localRotation.eulerAngles.z, 2);
        Do("touch lookDown", "frames 60");
        Assert.Equal(0f, eye.localRotation.eulerAngles.z, 2);
    }

    [Fact]
    public void TheFpsLabelAppearsAfterTheFirstFrames()
    {
        Race();
        // Exactly one label is drawn, formatted like 16.7 ms (60 fps).
        Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", Assert.Single(Host.Labels));
    }

    [Fact]
    public void TmpRebuildsItsChunkAtItsIndex()
    {
        Race();
        MeshGen terrain = Find<MeshGen>("terrain1");
        Vector2[] before = Find<EdgeCollider2D>("terrain1").points;
        // Setting gen makes tmp rebuild its chunk; one frame later the chunk is at index 2 and has
        // new collider points.
        Find<tmp>("terrain1").gen = true;
        Do("frames 1");
        Assert.Equal(2, terrain.currentIndex);
        Assert.NotEqual(before, Find<EdgeCollider2D>("terrain1").points);
    }

    [Fact]
    public void EasyTracksCarryOnlyUpgradePartsAndAMaxedCarOnlyCoins()
    {
        Race();
        Assert.True(Active("upgradePart") > 0);
        Assert.Equal(0, Active("carPart") + Active("coin"));
        Do("click PauseGame", "click ResetGame", "frames 120");
        Levels(9, 9, 9);
        Race(2);
        // A fully upgraded car on hard gets only coins.
        Assert.True(Active("coin") > 0);
        Assert.Equal(0, Active("carPart") + Active("upgradePart"));
    }
}
