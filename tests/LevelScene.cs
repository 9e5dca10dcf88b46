/*
 * Builds in code the objects a level scene file would hold and wires each field the game's scripts
 * read, so tests can run a level without scene files. The constructor boots the GameManager first
 * because it sets LevelManager.Instance.currentLevel straight after, then lays out the HUD under a
 * Canvas with its windows left inactive until the game opens them. Obj and Add make named
 * children; the other helpers build recurring pieces such as power buttons, labels, windows,
 * prefabs for bonuses and a building. Autopilot and Building are for tests that need the AI or
 * something to crash into.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects of a level scene that the in-game jobs look up, as a level's scene file would hold
/// them: the GameManager object, camera, light, the HUD with its windows and timer, and the player.
/// Start has not run yet: call EngineHost.Frame().
/// </summary>
public class LevelScene
{
    public readonly UIIngameController hud;
    public readonly UIIngameWin win;
    public readonly UIIngameLose lose;
    public readonly UIIngameShop shop;
    public readonly UILevelTaskText tasks;
    public readonly UITimerController timer;
    public readonly GameObject player, spawnPoints;
    public readonly PlayerColliderScript playerCollider;
    public readonly PlayerUserControl control;
    public readonly Animator animator;
    public readonly Material body;

    /// <summary>
    /// Level and mode are written before any frame, so start-up code reads them.
    /// </summary>
    public LevelScene(int level = 0, LevelModeEnum mode = LevelModeEnum.normal)
    {
        Scenes.GameManager();
        LevelManager.Instance.currentLevel = level;
        LevelDataClass.levelMode = mode;
        // The MainCamera tag is what makes Camera.main find this camera.
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("Light", typeof(Light));
        // Left empty; tests add spawn points under it.
        spawnPoints = new GameObject("EnemySpawnPoints");

        Transform canvas = new GameObject("Canvas").transform;
        hud = Add<UIIngameController>("HUD", canvas);
        Transform h = hud.transform;
        hud.rageButton = PowerButton("RageButton", h);
        hud.fireBreathButton = PowerButton("FireBreathButton", h);
        hud.coinsText = Add<Text>("Coins", h);
        hud.scoreText = Add<Text>("Score", h);
        hud.hpBar = Add<Image>("HpBar", h);
        hud.hpText = Add<Text>("HpText", h);
        hud.fpsCounter = Obj("FramerateCounter", h);
        hud.leftButton = Obj("Left", h, typeof(Animator));
        hud.rightButton = Obj("Right", h, typeof(Animator));
        hud.windowCollect = Label("Collect", h);
        hud.windowInfo = Label("Info", h);
        hud.windowWatchAD = Window<UIWindowWatchReward>("WatchAd", h);
        hud.windowNoVideo = Window<UINoVideo>("NoVideo", h);

        tasks = Add<UILevelTaskText>("Tasks", h);
        tasks.txt = Add<Text>("Txt", tasks.transform);
        tasks.tasksText = Add<Text>("TasksText", tasks.transform);
        tasks.tasksText.gameObject.AddComponent<Animator>();
        // Twelve sprites and four counters are filled in so no array slot the task UI indexes is
        // null.
        tasks.taskImages = new Sprite[12];
        for (int i = 0; i < tasks.taskImages.Length; i++) tasks.taskImages[i] = new Sprite();
        tasks.counters = new BuildingsCounterWidget[4];
        for (int i = 0; i < 4; i++)
        {
            // Counter indexes follow the task types, as the tests read index 1 for buildings and 2
            // for cars.
            BuildingsCounterWidget c = tasks.counters[i] = Add<BuildingsCounterWidget>("Counter" + i, tasks.transform);
            c.imgTask = Add<Image>("Img", c.transform);
            c.imgStar = Obj("Star", c.transform);
            c.raizedCounter = Add<Text>("Count", c.transform);
            c.anim = c.gameObject.AddComponent<Animator>();
        }

        hud.uiIngameWin = win = Window<UIIngameWin>("Win", h);
        End(win);
        // The row prefab gets its children here, so every row the win window spawns carries task
        // text, income, image and the done, failed and star objects.
        win.widgetPrefab = EngineHost.Prefab(new GameObject("TaskStat")).AddComponent<UITaskStatWidget>();
        Transform w = win.widgetPrefab.transform;
        win.widgetPrefab.taskText = Add<Text>("Task", w);
        win.widgetPrefab.incomeText = Add<Text>("Income", w);
        win.widgetPrefab.imgTask = Add<Image>("Img", w);
        win.widgetPrefab.doneImage = Obj("Done", w);
        win.widgetPrefab.failedImage = Obj("Failed", w);
        win.widgetPrefab.starImage = Obj("Star", w);
        win.tasksContainer = Obj("Rows", win.transform);
        win.bonusText = Add<Text>("Bonus", win.transform);
        win.radCollectedText = Add<Text>("Rad", win.transform);
        win.totalText = Add<Text>("Total", win.transform);
        win.totalX2Text = Obj("TotalX2", win.transform);
        win.x2Button = Add<Button>("X2", win.transform);
        win._uILevelTaskText = tasks;
        End(lose = Window<UIIngameLose>("Lose", h));

        // The shop shares the HUD's info label, and its no-coins window points back at it.
        hud.uiShop = shop = Window<UIIngameShop>("Shop", h);
        shop.coinsText = Add<Text>("Coins", shop.transform);
        shop.windowInfo = hud.windowInfo;
        shop.windowNoCoins = Window<UIWindowNoCoins>("NoCoins", h);
        shop.windowNoCoins.windowShop = shop;
        shop.starterBundle = Obj("Starter", shop.transform);
        shop.buttonCashLeft = Obj("CashLeft", shop.transform);
        shop.buttonCashRight = Obj("CashRight", shop.transform);
        shop.tabSelector = Add<UITabSelectorWidget>("Tabs", shop.transform);
        shop.tabSelector.tabs = new Toggle[2];
        shop.tabSelector.tabPanels = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            shop.tabSelector.tabs[i] = Add<Toggle>("Tab" + i, shop.tabSelector.transform);
            Add<Text>("Label", shop.tabSelector.tabs[i].transform);
            shop.tabSelector.tabPanels[i] = Obj("Panel" + i, shop.tabSelector.transform);
        }

        // The timer sits under an Animator so that GetComponentInParent finds the clock's blink
        // animation.
        GameObject clock = Obj("Clock", h, typeof(Animator));
        timer = Add<UITimerController>("Timer", clock.transform);
        timer.uiIngameWin = win;
        timer.uiIngameLose = lose;
        timer.uiLevelTask = tasks;

        player = new GameObject("Player") { tag = "Godzilla" };
        control = player.AddComponent<PlayerUserControl>();
        player.AddComponent<PlayerRageEmission>();
        player.AddComponent<FirebreathEmission>();
        // The Animator and PlayerColliderScript are not added here; they come with the components
        // added to the player above.
        animator = player.GetComponent<Animator>();
        animator.AddBehaviour(ScriptableObject.CreateInstance<PlayerCombat>());
        body = new Material();
        body.SetColor("_EmissionColor", Color.white);
        Add<SkinnedMeshRenderer>("Body", player.transform).sharedMaterials = new[] { body };
        playerCollider = player.GetComponent<PlayerColliderScript>();
        playerCollider.uiController = hud;
        playerCollider.targetDummy = Obj("TargetDummy", player.transform).transform;
        // The flame trigger is 1 by 1 by 3 and centred 2 ahead on z, so it spans z from 0.5 to 3.5
        // in front of the player.
        FireBreath fire = playerCollider.fireBreath = Add<FireBreath>("FireBreath", player.transform);
        fire.playerColliderScript = playerCollider;
        BoxCollider flame = fire.gameObject.AddComponent<BoxCollider>();
        flame.isTrigger = true;
        flame.size = new Vector3(1, 1, 3);
        flame.center = new Vector3(0, 0, 2);
        playerCollider.radiationBonusPrefab = Bonus<RadiationBonusCollector>("Radiation");
        playerCollider.rageBonusPrefab = Bonus<RageBonusCollector>("RageBonus");
        playerCollider.fireBreathBonusPrefab = Bonus<FirebreathBonusCollector>("FirebreathBonus");
    }

    /// <summary>The autopilot with its near and far zones.</summary>
    public PlayerAIControl Autopilot()
    {
        // A near zone of radius 3 and a far one of 10, each a trigger sphere with an AICollider.
        foreach (float r in new[] { 3f, 10f })
        {
            GameObject zone = Obj("AIZone", player.transform, typeof(SphereCollider));
            zone.GetComponent<SphereCollider>().isTrigger = true;
            zone.AddComponent<AICollider>().radius = r;
        }
        return player.AddComponent<PlayerAIControl>();
    }

    /// <summary>A building with one part: its mesh, broken pieces, effect and lights.</summary>
    public static BuildingController Building(Vector3 position, float hitPoints = 1)
    {
        // hitPoints defaults to 1, and the single part has one material and two rigidbody pieces
        // in its broken mesh.
        var go = new GameObject("Building") { tag = "Building" };
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = new Vector3(2, 4, 2);
        var b = go.AddComponent<BuildingController>();
        b.hitPoints = hitPoints;
        b.lights = Obj("Lights", go.transform);
        var part = new BuildingStruct { buildingMesh = Obj("Mesh", go.transform, typeof(MeshRenderer)), brokenMesh = Obj("Broken", go.transform), buildingFX = Obj("FX", go.transform) };
        part.buildingMesh.GetComponent<Renderer>().sharedMaterials = new[] { new Material() };
        Obj("Piece0", part.brokenMesh.transform, typeof(Rigidbody));
        Obj("Piece1", part.brokenMesh.transform, typeof(Rigidbody));
        b.buildingParts = new[] { part };
        return b;
    }

    /// <summary>
    /// A registered prefab with a trigger sphere and the given collector.
    /// </summary>
    static GameObject Bonus<T>(string name) where T : BonusCollector
    {
        GameObject go = EngineHost.Prefab(new GameObject(name));
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<T>();
        return go;
    }

    /// <summary>
    /// A button with an Animator and an Icon child holding a Count text.
    /// </summary>
    static Button PowerButton(string name, Transform parent)
    {
        Button b = Add<Button>(name, parent);
        b.gameObject.AddComponent<Animator>();
        Add<Text>("Count", Obj("Icon", b.transform).transform);
        return b;
    }

    static UIInfoLabel Label(string name, Transform parent)
    {
        UIInfoLabel l = Add<UIInfoLabel>(name, parent);
        l.infoText = Add<Text>("Text", l.transform);
        l.gameObject.SetActive(false);
        return l;
    }

    static T Window<T>(string name, Transform parent) where T : Component
    {
        T w = Add<T>(name, parent);
        w.gameObject.SetActive(false);
        return w;
    }

    /// <summary>
    /// The label and both frames shared by the win and lose windows.
    /// </summary>
    static void End(UIIngameEnd end)
    {
        end.labelText = Add<Text>("Label", end.transform);
        end.frameWin = Obj("FrameWin", end.transform);
        end.frameLose = Obj("FrameLose", end.transform);
    }

    /// <summary>
    /// SetParent with false keeps local values; a null parent leaves the object at the root.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();
}
