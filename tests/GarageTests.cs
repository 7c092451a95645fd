/*
 * Checks the garage screen: saved progress, car selection and purchase, upgrades, sound switches,
 * level select, store, tutorial and reset. Most tests write prefs through Saved, which restarts
 * the game so the values are read at start. They then click named buttons and compare labels,
 * flags and saved values. A restart at a test's end checks that a change was persisted.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class GarageTests : GameTest
{
    /// <summary>
    /// The tests that set PlayerPrefsX arrays do so just before calling this, so the restart sees
    /// those arrays too.
    /// </summary>
    void Saved(params (string key, int value)[] prefs)
    {
        foreach (var (key, value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        PlayerPrefs.Save();
        Restart();
    }

    static GarageController Garage { get { return Find<GarageController>("Garage"); } }

    static string Dist(string level, int car, string child)
    {
        // Each level button holds cars/carN children whose dist and dist_star texts show that
        // car's best distance and its star distance.
        return GameObject.Find(level).transform.Find("cars/car" + car + "/" + child).GetComponent<UnityEngine.UI.Text>().text;
    }

    [Fact]
    public void StartLoadsProgressAndOpensTheGarageAfterTheLoadingWait()
    {
        PlayerPrefs.SetInt("money", 1234);
        PlayerPrefs.Save();
        // Started directly rather than through Restart, so the state before the 120-frame wait can
        // be checked: time runs at 0.001 until the garage opens.
        Commands.Start(dir);
        Assert.Equal(0.001f, Time.timeScale);
        Assert.False(Shown("Garage"));
        Do("frames 120");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Main.uiAnim.gameObject.activeSelf);
        // Money is shown with a space between thousands, so 1234 reads 1 234.
        Assert.Equal("1 234", Text("moneyTxt"));
    }

    [Fact]
    public void GarageShowsTheSelectedCarsProgress()
    {
        PlayerPrefsX.SetIntArray("day_0_cars", new[] { 350, 0, 0 });
        Saved(("money", 20), ("upgradeParts_0", 7), ("car_speedLvl_0", 3), ("car_powerLvl_0", 4), ("car_wheelLvl_0", 3));
        Assert.Equal("20", Text("moneyTxt"));
        Assert.Equal("1", Text("carPointsTxt"));
        Assert.Equal("7", Text("upgradePointsTxt"));
        // The upgrade total is the sum of the three levels: 3 + 4 + 3 = 10.
        Assert.Equal("10", Text("carUpgradePoints"));
        Assert.Equal(" 4", Text("passengersTxt"));
        // The expected prices fit 5 × (level + 1): speed level 3 costs 20 and power level 4 costs
        // 25.
        Assert.Equal("20", Text("speedPriceTxt"));
        Assert.Equal("25", Text("powerPriceTxt"));
        // Speed costs 20 but only 7 parts are saved, so its price is drawn in the disabled colour.
        Assert.Equal(Garage.disabledColor, Find<UnityEngine.UI.Text>("speedPriceTxt").color);
        // Bar widths grow by 50 per level: 3 × 50 = 150 and 4 × 50 = 200.
        Assert.Equal(150f, Garage.speedImg.rectTransform.sizeDelta.x);
        Assert.Equal(200f, Garage.powerImg.rectTransform.sizeDelta.x);
        Assert.False(Shown("lockPanel"));
        Assert.True(Garage.MediumButton.activeSelf);
        Assert.False(Garage.MediumLocker.activeSelf);
        Assert.False(Garage.HardButton.activeSelf);
        Assert.True(Garage.HardLocker.activeSelf);
    }

    [Fact]
    public void CarsAreSelectedByButtonsAndSwipesWrappingAndSaved()
    {
        Do("click SelectNext");
        Assert.Equal(1, Main.selectedCar);
        Assert.True(Shown("garageCar1"));
        Assert.False(Shown("garageCar0"));
        // A second click straight after the first is ignored, so later steps wait 13 frames
        // between inputs to make each one count.
        Do("click SelectNext");
        Assert.Equal(1, Main.selectedCar);
        // A left swipe steps forward, 1 → 2, then wraps from 2 back to 0.
        Do("frames 13", "swipe left", "frames 13", "swipe left");
        Assert.Equal(0, Main.selectedCar);
        // SelectPrev wraps 0 → 2, and a right swipe steps back to 1.
        Do("frames 13", "click SelectPrev", "frames 13", "swipe right", "frames 1");
        Assert.Equal(1, Main.selectedCar);
        // Car 1 costs 500 coins, matching the 3000 → 2500 drop in the purchase test.
        Assert.Equal("500", Text("moneyPriceTxt"));
        Restart();
        Assert.Equal(1, Main.selectedCar);
    }

    [Fact]
    public void BuyingACarTakesCoinsNeedsStarsAndGoldOpensTheStoreWhenShort()
    {
        PlayerPrefsX.SetIntArray("day_0_cars", new[] { 300, 0, 0 });
        PlayerPrefsX.SetIntArray("day_1_cars", new[] { 500, 0, 0 });
        Saved(("money", 3000));
        Do("frames 13", "click SelectNext", "click BuyCar");
        Assert.True(Car.bought);
        Assert.Equal(2500, (int)Main.money);
        Assert.Equal("2", Text("carPointsTxt"));
        Assert.True(Shown("showLevel"));

        // Car 2's coin button does nothing at this progress, and gold buying with too little money
        // opens the store instead.
        Do("frames 13", "click SelectNext", "click BuyCar");
        Assert.False(Car.bought);
        Assert.Equal(2500, (int)Main.money);
        Do("click BuyCarGold");
        Assert.True(Shown("storeUI"));
        Assert.False(Car.bought);

        Main.money = 5000;
        // unshowLevel closes the store before the gold button is pressed again; the car costs all
        // 5000.
        Do("click unshowLevel", "click BuyCarGold");
        Assert.True(Car.bought);
        Assert.Equal(0, (int)Main.money);
        Restart();
        Assert.True(Main.carList[1].bought && Main.carList[2].bought);
    }

    [Fact]
    public void UpgradesSpendPartsOrTwiceThePriceInCoins()
    {
        // Speed level 0 costs 5 parts, exactly the 5 saved, leaving 0.
        Saved(("upgradeParts_0", 5), ("money", 20));
        Do("click showCarUpgrade0");
        Assert.True(Shown("speedUI"));
        Do("click setCarUpgrade0");
        Assert.Equal(1, (int)Car.speedLvl);
        Assert.Equal(0, (int)Car.upgradeParts);
        Assert.True(Shown("mainUI"));
        // Coins cost twice the part price: power level 0 is 2 × 5 = 10 coins, so money goes 20 →
        // 10.
        Do("click showCarUpgrade1", "click setCarUpgradeGold1");
        Assert.Equal(1, (int)Car.powerLvl);
        Assert.Equal(10, (int)Main.money);
        // Speed is now level 1, so coins cost 2 × 10 = 20, more than the 10 left: nothing is
        // bought and the store opens.
        Do("click showCarUpgrade0", "click setCarUpgradeGold0");
        Assert.Equal(1, (int)Car.speedLvl);
        Assert.Equal(10, (int)Main.money);
        Assert.True(Shown("storeUI"));
        Restart();
        Assert.Equal(1, (int)Car.powerLvl);
    }

    [Fact]
    public void AMaxedUpgradeHidesItsButtonAndOpensTheStore()
    {
        Saved(("car_wheelLvl_0", 9), ("upgradeParts_0", 500), ("money", 500));
        // Level 9 is the top, so the upgrade button is hidden and its price reads --.
        Assert.False(Shown("showCarUpgrade2"));
        Assert.Equal("--", Garage.wheelPriceTxt.text);
        // Called directly because the button is hidden; no parts are spent, and the gold path
        // opens the store.
        Garage.setCarUpgrade(2);
        Assert.Equal(500, (int)Car.upgradeParts);
        Garage.setCarUpgradeGold(2);
        Assert.Equal(9, (int)Car.wheelLvl);
        Assert.True(Shown("storeUI"));
    }

    [Fact]
    public void TooFewPartsLeaveTheLevelAndReturnToTheGarage()
    {
        // No parts are saved, so the level-0 cost of 5 cannot be paid.
        Do("click showCarUpgrade0", "click setCarUpgrade0");
        Assert.Equal(0, (int)Car.speedLvl);
        Assert.True(Shown("mainUI"));
    }

    [Fact]
    public void SoundAndMusicSwitchesSetTheMixersAndAreSaved()
    {
        // soundManage1 turns sound off and soundManage3 turns music off; each muted mixer sits at
        // -80, and the matching on button, 0 or 2, replaces the pressed one.
        Do("click soundManage1", "click soundManage3");
        Assert.True(Garage.soundMixer.GetFloat("Volume", out float sound) && sound == -80f);
        Assert.True(Garage.musicMixer.GetFloat("Volume", out float music) && music == -80f);
        Assert.True(Shown("soundManage0"));
        Assert.False(Shown("soundManage1"));
        Restart();
        Assert.False(Main.soundOn || Main.musicOn);
        Assert.True(Shown("soundManage2"));
        Do("click soundManage0", "click soundManage2");
        Assert.True(Garage.soundMixer.GetFloat("Volume", out sound) && sound == 0f);
        Assert.True(Main.soundOn && Main.musicOn);
        Assert.True(Shown("soundManage3"));
    }

    [Fact]
    public void LevelSelectShowsBestAndStarDistancesAndEscapeGoesBackThenQuits()
    {
        PlayerPrefsX.SetIntArray("day_0_cars", new[] { 1350, 120, 0 });
        Saved();
        Do("click showLevel");
        // 300 M is car 0's star mark on easy, and 1350 passes it, so its star shows.
        Assert.Equal("1 350 M", Dist("EasyButton", 0, "dist"));
        Assert.Equal("300 M", Dist("EasyButton", 0, "dist_star"));
        Assert.True(GameObject.Find("EasyButton").transform.Find("cars/car0/car_star").gameObject.activeSelf);
        Assert.Equal("120 M", Dist("EasyButton", 1, "dist"));
        // 120 falls short of 300, so car 1 gets no star; car 2 has no distance and shows --.
        Assert.False(GameObject.Find("EasyButton").transform.Find("cars/car1/car_star").gameObject.activeSelf);
        Assert.Equal("--", Dist("EasyButton", 2, "dist"));
        // The first Escape only closes level select; the second one, from the main screen, asks
        // the host to quit.
        Do("key Escape");
        Assert.False(Shown("levelUI"));
        Assert.True(Shown("mainUI"));
        Assert.False(Host.QuitCalled);
        Do("key Escape");
        Assert.True(Host.QuitCalled);
    }

    [Fact]
    public void EscapeClosesTheStoreInsteadOfQuitting()
    {
        Do("click showStore", "key Escape");
        Assert.True(Shown("mainUI"));
        Assert.False(Host.QuitCalled);
    }

    [Fact]
    public void StoreCreditsOnlyWhatTheBillingCompletes()
    {
        Do("click showStore");
        Assert.Equal("--", Text("store1000text"));
        Assert.Equal("--", Text("storeTaxiText"));
        // Without PayNextPurchase nothing is credited, yet the store still closes to the main
        // screen.
        Do("click purchaseSuccess0");
        Assert.Equal(0, (int)Main.money);
        Assert.True(Shown("mainUI"));
        StoreStandIn.PayNextPurchase();
        Do("click showStore", "click purchaseSuccess1");
        Assert.Equal(3500, (int)Main.money);
        StoreStandIn.PayNextPurchase();
        // purchaseSuccess4 buys the taxi, which survives a restart and turns on the taxi object in
        // car 0's garage model.
        Do("click showStore", "click purchaseSuccess4");
        Restart();
        Assert.Equal(3500, (int)Main.money);
        Assert.True(Main.taxi);
        Assert.True(Garage.carList[0].garagePrefab.GetComponent<GameObjectHandler>().obj.activeSelf);
    }

    [Fact]
    public void TutorialOpensAndItsBackButtonClosesIt()
    {
        Do("click showTutorial");
        Assert.True(Shown("tutorialUI"));
        Assert.False(Shown("mainUI"));
        Do("click unshowLevel");
        Assert.False(Shown("tutorialUI"));
        Assert.True(Shown("mainUI"));
        Do("click showTutorial", "key Escape");
        Assert.True(Shown("mainUI"));
        Assert.False(Host.QuitCalled);
    }

    [Fact]
    public void ResetAllDataForgetsProgressAndStartsAfresh()
    {
        Saved(("money", 900));
        MainController old = Main;
        // ResetAllData replaces the MainController; Unity's overloaded bool is false for the
        // destroyed old one.
        Do("click ResetAllData", "frames 120");
        Assert.False(old);
        Assert.NotSame(old, Main);
        Assert.Equal(0, (int)Main.money);
        Assert.Equal("0", Text("moneyTxt"));
        Restart();
        Assert.Equal(0, (int)Main.money);
    }

    [Fact]
    public void ProgressSurvivesARestart()
    {
        // Each value covers a different saved field; SaveProgress writes them all, and the restart
        // reads them back.
        Main.money = 4321;
        Main.carList[0].speedLvl = 2;
        Main.carList[1].upgradeParts = 6;
        Main.carList[2].bought = true;
        Main.cars_levels[1][0] = 77;
        Main.soundOn = false;
        Main.selectedCar = 2;
        Main.SaveProgress();
        Restart();
        Assert.Equal(4321, (int)Main.money);
        Assert.Equal(2, (int)Main.carList[0].speedLvl);
        Assert.Equal(6, (int)Main.carList[1].upgradeParts);
        Assert.True(Main.carList[2].bought);
        Assert.Equal(77, Main.cars_levels[1][0]);
        Assert.False(Main.soundOn);
        Assert.Equal(2, Main.selectedCar);
    }

    [Fact]
    public void AnOutOfRangeSavedCarFallsBackToTheFirst()
    {
        // selectedCar 7 is out of range and falls back to 0, and a carBought_1 of 2 is not read as
        // bought.
        Saved(("selectedCar", 7), ("carBought_1", 2));
        Assert.Equal(0, Main.selectedCar);
        Assert.False(Main.carList[1].bought);
    }
}
