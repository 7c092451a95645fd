// The engine's scene files and prefabs, built in code: _main, _garage, _level.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    static readonly Vector3 Size = new Vector3(64, 10, 40);
    static GameObject[] cars;
    static GameObject coin, upgradePart, carPart, pole, prop;

    /// <summary>
    /// Makes the prefabs and registers the three scene builders (after Host.Reset).
    /// </summary>
    public static void Register()
    {
        Host.Build(() =>
        {
            coin = Pickup<CoinTrigger>("coin");
            upgradePart = Pickup<UpgradePartTrigger>("upgradePart");
            carPart = Pickup<CarPartTrigger>("carPart");
            pole = O("pole");
            var sh = pole.AddComponent<StolbHandler>();
            sh.wire1 = O("wire1", pole, true, 0, 5).AddComponent<LineRenderer>();
            sh.wire2 = O("wire2", pole, true, 0, 4.5f).AddComponent<LineRenderer>();
            sh.wire1.positionCount = sh.wire2.positionCount = 5;
            Host.Prefab(pole);
            prop = O("prop");
            prop.AddComponent<MeshRenderer>();
            Host.Prefab(prop);
            cars = Enumerable.Range(0, 3).Select(Car).ToArray();
        });
        Host.RegisterScene("_main", MainScene);
        Host.RegisterScene("_garage", GarageScene);
        Host.RegisterScene("_level", LevelScene);
    }

    // An object under parent (a root when null) at local (x, y).
    static GameObject O(string name, GameObject parent = null, bool on = true, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(on);
        return go;
    }

    static Text[] Texts(GameObject parent, params string[] names)
    {
        return names.Select(n =>
        {
            var t = O(n, parent).AddComponent<Text>();
            t.text = "0";
            return t;
        }).ToArray();
    }

    static GameObject B(GameObject parent, string name, UnityAction call, bool on = true)
    {
        var go = O(name, parent, on);
        go.AddComponent<Button>().onClick.AddListener(call);
        return go;
    }

    // Fills every empty public GameObject/Component field from the first scene object of that name.
    static void Wire(object c)
    {
        var map = new Dictionary<string, GameObject>();
        foreach (var go in Commands.All(false))
        {
            map.TryAdd(go.name, go);
        }
        foreach (var f in c.GetType().GetFields())
        {
            if (f.GetValue(c) != null || !map.TryGetValue(f.Name, out var go))
            {
                continue;
            }
            if (f.FieldType == typeof(GameObject))
            {
                f.SetValue(c, go);
            }
            else if (typeof(Component).IsAssignableFrom(f.FieldType))
            {
                f.SetValue(c, go.GetComponents<Component>().FirstOrDefault(f.FieldType.IsInstanceOfType));
            }
        }
    }

    static GameObject Pickup<T>(string name) where T : Component
    {
        var go = O(name);
        var c = go.AddComponent<T>();
        typeof(T).GetField("fx").SetValue(c, O("fx", go, false));
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        return Host.Prefab(go);
    }

    static GameObject Car(int n)
    {
        var car = O("car" + n);
        var ch = car.AddComponent<CarHandler>();
        car.AddComponent<Rigidbody2D>();
        car.AddComponent<CircleCollider2D>();
        var es = car.AddComponent<EngineSound>();
        es.sounds = new[] { car.AddComponent<AudioSource>(), car.AddComponent<AudioSource>() };
        ch.collSnd = car.AddComponent<AudioSource>();
        ch.angularSpeed = new Vector2(300, -300);
        ch.Motors = new[] { new carWheels { useMotor = true }, new carWheels { useMotor = true } };
        O("mesh", O("body", car)).AddComponent<MeshRenderer>();
        for (int w = 0; w < 2; w++)
        {
            var wheel = O(w == 0 ? "wheelRear" : "wheelFront", car, true, w == 0 ? -1 : 1, -0.5f);
            var wh = wheel.AddComponent<WheelHandler>();
            wh.sndController = w == 0 ? es : null;
            wh.ps = new[] { O("dust", wheel).AddComponent<ParticleSystem>() };
            wh.collSnd = wheel.AddComponent<AudioSource>();
            wheel.AddComponent<CircleCollider2D>();
            var j = car.AddComponent<WheelJoint2D>();
            j.connectedBody = wheel.AddComponent<Rigidbody2D>();
            j.anchor = new Vector2(w == 0 ? -1 : 1, -0.3f);
        }
        O("stops", car);
        O("rearLights", car);
        O("smoke_torque", car).AddComponent<ParticleSystem>();
        ch.taxiSign = O("taxiSign", car);
        return Host.Prefab(car);
    }

    static void MainScene()
    {
        var go = O("MainController");
        var m = go.AddComponent<MainController>();
        go.AddComponent<InAppStore>();
        m.uiAnim = O("loading", go, false).AddComponent<Animator>();
        m.diffPricePerMan = new[] { 10, 20, 30 };
        m.carList = Enumerable.Range(0, 3).Select(i => new CarList
        {
            carPrefab = cars[i],
            starDist = new[] { 300 + 100 * i, 500 + 200 * i, 800 + 400 * i },
            bought = i == 0,
            partsPrice = 2 * i,
            moneyPrice = 500 * i * i,
            fullGoldPrice = 2500 * i,
            passengers = 4 + i,
            upgradePrice = Enumerable.Range(1, 9).Select(k => 5 * k * (i + 1)).ToArray()
        }).ToArray();
    }

    static void GarageScene()
    {
        var gar = O("Garage");
        var g = gar.AddComponent<GarageController>();
        gar.AddComponent<MiniGestureRecognizer>().garage = g;
        g.music = new AudioSource[0];
        g.soundMixer = new AudioMixer();
        g.musicMixer = new AudioMixer();
        g.carNum = new[] { 0, 1, 2 };
        g.carList = Enumerable.Range(0, 3).Select(i =>
        {
            var model = O("garageCar" + i, gar, false);
            model.AddComponent<GameObjectHandler>().obj = O("taxiSign", model);
            return new GarageCarList { garagePrefab = model };
        }).ToArray();

        var ui = O("Canvas");
        var main = O("mainUI", ui);
        Texts(main, "moneyTxt", "carPointsTxt", "upgradePointsTxt");
        var snd = Enumerable.Range(0, 4).Select(k => B(main, "soundManage" + k, () => g.soundManage(k))).ToArray();
        g.buttonSndOff = snd[0];
        g.buttonSndOn = snd[1];
        g.buttonMusicOff = snd[2];
        g.buttonMusicOn = snd[3];
        foreach (var (n, a) in new (string, UnityAction)[] { ("showStore", g.showStore), ("showTutorial", g.showTutorial),
            ("ResetAllData", g.ResetAllData), ("SelectPrev", g.SelectPrev), ("SelectNext", g.SelectNext) })
        {
            B(main, n, a);
        }
        var lockPanel = O("lockPanel", main);
        Texts(lockPanel, "moneyPriceTxt", "partsPriceTxt");
        g.buyButton = B(lockPanel, "BuyCar", g.BuyCar);
        g.buyButtonGold = B(lockPanel, "BuyCarGold", g.BuyCarGold);
        Texts(g.buyButtonGold, "buyButtonGoldTxt");
        var up = O("upgradePanel", main);
        Texts(up, "carUpgradePoints", "passengersTxt", "speedPriceTxt", "powerPriceTxt", "wheelPriceTxt");
        // Only a bought car shows these: play and the upgrade buttons.
        var buttons = O("buttonsPanel", up);
        B(buttons, "showLevel", g.showLevel);
        string[] kinds = { "Speed", "Power", "Wheel" };
        for (int k = 0; k < 3; k++)
        {
            int u = k;
            string s = kinds[k].ToLower();
            O(s + "Img", up).AddComponent<Image>();
            typeof(GarageController).GetField(s + "Button").SetValue(g, B(buttons, "showCarUpgrade" + k, () => g.showCarUpgrade(u)));
            var panel = O(s + "UI", ui, false);
            Texts(B(panel, "setCarUpgrade" + k, () => g.setCarUpgrade(u)), s + "PriceButtonTxt");
            Texts(B(panel, "setCarUpgradeGold" + k, () => g.setCarUpgradeGold(u)), s + "PriceButtonGoldTxt");
            Texts(panel, "next" + kinds[k] + "Level");
            B(panel, "unshowLevel", g.unshowLevel);
        }

        var level = O("levelUI", ui, false);
        Action<int>[] starts = { g.StartRace0, g.StartRace1, g.StartRace2 };
        string[] diffs = { "Easy", "Medium", "Hard" };
        for (int d = 0; d < 3; d++)
        {
            int dd = d;
            var button = O(diffs[d] + "Button", level);
            B(button, "StartRace" + d, () => starts[dd](0));
            var list = O("cars", button);
            for (int n = 0; n < 3; n++)
            {
                var car = O("car" + n, list);
                Texts(car, "dist", "dist_star")[1].color = Color.yellow;
                O("car_star", car, false);
            }
            if (d > 0)
            {
                O(diffs[d] + "Locker", level);
            }
        }
        B(level, "unshowLevel", g.unshowLevel);
        B(O("tutorialUI", ui, false), "unshowLevel", g.unshowLevel);
        var store = O("storeUI", ui, false);
        Texts(store, "store1000text", "store3500text", "store10000text", "store25000text", "storeTaxiText");
        for (int k = 0; k < 5; k++)
        {
            int id = k;
            g.store_x2_button = B(store, "purchaseSuccess" + k, () => g.purchaseSuccess(id));
        }
        O("store_x2_button_active", store);
        B(store, "unshowLevel", g.unshowLevel);
        Wire(g);
    }

    static ObjectPool Pool(string name, GameObject parent, bool on, params (GameObject prefab, int count)[] items)
    {
        var p = O(name, parent, on).AddComponent<ObjectPool>();
        p.items = items.Select((it, i) => new PoolItemClass { prefab = it.prefab, type = i, count = it.count }).ToArray();
        return p;
    }

    static void LevelScene()
    {
        var cam = O("CamController");
        cam.transform.localPosition = new Vector3(0, 0, -10);
        var cf = cam.AddComponent<CameraFixed>();
        cf.music = new AudioSource[0];
        cf.soundMixer = new AudioMixer();
        cf.musicMixer = new AudioMixer();
        var eye = O("Camera", cam);
        eye.AddComponent<Camera>();
        var rot = eye.AddComponent<CameraRotationHelper>();
        foreach (bool lookUp in new[] { true, false })
        {
            var t = O(lookUp ? "lookUp" : "lookDown", cam);
            var ct = t.AddComponent<CameraTrigger>();
            ct.lookUp = lookUp;
            ct.cam = rot;
            t.AddComponent<CircleCollider2D>().isTrigger = true;
            t.AddComponent<Rigidbody2D>();
        }
        var light = O("dirLight").AddComponent<Light>();
        O("FPSDisplay").AddComponent<FPSDisplay>();

        var world = O("World");
        var props = new ObjectPool[3];
        string[] levels = { "levelEasy", "levelMedium", "levelHard" };
        for (int d = 0; d < 3; d++)
        {
            var lh = O(levels[d]).AddComponent<LevelHandler>();
            lh.props = props[d] = Pool("props" + d, world, false, (prop, 16));
            lh.terrainMaterial = new Material();
            lh.physicMaterial = new PhysicsMaterial2D();
            lh.reflTex = new Texture2D(4, 4);
            lh.width = 32;
            lh.height = 8;
            lh.size = Size;
            lh.EvilMuduSpeed = 4 + 2 * d;
        }
        O("VehiclePivot", world, true, 32, 3);
        Pool("coinsPool", world, true, (coin, 40), (upgradePart, 40), (carPart, 24), (pole, 16));
        // terrain1..3 loop along the road; terrain1 also carries tmp, which rebuilds it at tmp's index.
        var gens = new MeshGen[3];
        for (int i = 0; i < 3; i++)
        {
            var t = O("terrain" + (i + 1), world, true, Size.x * i, 0);
            t.tag = "road";
            t.layer = 8;
            var mg = gens[i] = t.AddComponent<MeshGen>();
            mg.lastNormals = new Vector3[0];
            mg.width = 32;
            mg.height = 8;
            mg.size = Size;
            mg.currentIndex = i;
        }
        for (int i = 0; i < 3; i++)
        {
            gens[i].prevNormals = gens[(i + 2) % 3];
            gens[i].nextMeshGen = i < 2 ? gens[i + 1] : null;
        }
        gens[0].gameObject.AddComponent<tmp>();
        var fin = O("Finish", world).AddComponent<FinishTrigger>();
        fin.camController = cf;
        fin.ps = fin.gameObject.AddComponent<ParticleSystem>();
        fin.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        var evil = O("EvilMudu", world, true, -40, 0).AddComponent<EvilMudu>();
        evil.car = cam.transform;
        evil.bzz = O("bzz", evil.gameObject).transform;
        evil.dirLight = light;
        evil.camController = cf;
        var particles = O("particles", world);
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<ParticleMover>();

        var hud = O("gameUI");
        Texts(hud, "distTxt", "partsTxt", "carPartsTxt", "moneyTxt");
        O("starIconRace", hud, false);
        foreach (var n in new[] { "buttonUp", "buttonDown" })
        {
            var b = O(n, hud);
            b.AddComponent<Button>();
            var h = b.AddComponent<ButtonHandler>();
            h.upImage = O("upImage", b);
            h.downImage = O("downImage", b, false);
        }
        B(hud, "PauseGame", cf.PauseGame);
        B(hud, "CarUp", cf.CarUp);
        var pause = O("pauseMenu", null, false);
        B(pause, "UnpauseGame", cf.UnpauseGame);
        B(pause, "ResetGame", () => cf.ResetGame(false));
        B(pause, "Restart", () => cf.ResetGame(true));
        var results = O("resultsMenu", null, false);
        Texts(results, "distFinTxt", "moneyFinTxt", "carPartsFinTxt", "upgradePointsFinTxt");
        O("starIcon", results, false);
        B(results, "x2Button", cf.videoAdX2);
        B(results, "nextButton", cf.NextLevel);
        B(results, "ShareResults", cf.ShareResults);
        B(results, "ResetGame", () => cf.ResetGame());
        cf.diffFX = Enumerable.Range(0, 3).Select(i => O("diffFX" + i, null, false)).ToArray();
        var card = O("sharePrefab", null, false);
        var sp = card.AddComponent<SharePic>();
        sp.distTxt = Texts(card, "shareDist")[0];
        sp.cam = O("shareCam", card).AddComponent<Camera>();
        sp.width = 64;
        sp.height = 32;
        sp.diffIcons = Enumerable.Range(0, 3).Select(i => O("diffIcon" + i, card)).ToArray();
        sp.carIcons = Enumerable.Range(0, 3).Select(i => O("carIcon" + i, card)).ToArray();
        Wire(cf);
    }
}
