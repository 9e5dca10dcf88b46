/*
 * Builds enemies, bullets, airdrop pads and lasers from hand-made prefabs in a LevelScene or among
 * bare managers, drives the clock with Run and Frame, and checks spawning, firing, damage by mode
 * and time of day, bullet impacts and laser targeting.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class EnemyTests : GameTest
{
    /// <summary>
    /// A save with timerLevel 1 in godzillaStats and one level entry; the timed-spawn test writes
    /// it before building the scene.
    /// </summary>
    public const string TimerUp = "{\"godzillaStats\":{\"timerLevel\":1},\"levelData\":[{}]}";

    public static void Save(string dir, string json) => File.WriteAllText(Path.Combine(dir, "state.json"), json);

    static T Shot<T>(string name) where T : Component
    {
        var go = Prefab(new GameObject(name));
        go.AddComponent<SphereCollider>().isTrigger = true;
        go.AddComponent<Rigidbody>();
        return go.AddComponent<T>();
    }

    static Bullet Bullet()
    {
        var b = Shot<Bullet>("Bullet");
        b.hitFX = Prefab(new GameObject("HitFX"));
        return b;
    }

    // A tank: 600 shots/min, clips of 3, 1 s reload, range 3, damage 20.
    public static EnemySpawnPoint Point(LevelScene s, Vector3 at)
    {
        var go = Prefab(new GameObject("Tank"));
        var e = go.AddComponent<Enemy>();
        e.enemyBase = LevelScene.Obj("Base", go.transform);
        e.shotsPerMinute = 600; e.shotsInClip = 3; e.reloadTime = 1; e.bulletDamageNormal = 20;
        var w = LevelScene.Add<EnemyWeapon>("Gun", go.transform);
        w._enemy = e;
        w.muzzle = LevelScene.Obj("Muzzle", w.transform);
        w.muzzleFire = LevelScene.Obj("Fire", w.transform);
        var r = w.gameObject.AddComponent<SphereCollider>();
        r.radius = 3; r.isTrigger = true;
        w.bullet = Bullet();
        var p = LevelScene.Add<EnemySpawnPoint>("Point", s.spawnPoints.transform);
        p.transform.position = at;
        p.apcPrefab = go;
        return p;
    }

    static int Count<T>() where T : Object => Object.FindObjectsOfType<T>().Length;

    [Fact]
    public void EnemyFiresClipsAtPlayerInRangeTillHeDies()
    {
        var s = new LevelScene();
        Point(s, new Vector3(0, 0, 5)).spawnOnStart = true;
        // The tank stands at z 5 and the player has not yet been moved onto it, so half a second
        // passes without a shot.
        Run(0.5f, 1 / 16f);
        Assert.Equal(0, Count<Bullet>());
        s.player.transform.position = new Vector3(0, 0, 5);
        Run(1, 1 / 16f);
        // After 1 s in range, 3 live bullets match one clip of 3; at 600 shots/min the next clip
        // must wait out the 1 s reload.
        Assert.Equal(3, Count<Bullet>());
        Assert.Equal(0.2f, s.hud.hpBar.fillAmount, 3);
        Run(0.5f, 1 / 16f);
        // The player's death opens the win panel with its win frame hidden.
        Assert.True(s.win.IsActive());
        Assert.False(s.win.frameWin.activeSelf);
    }

    [Fact]
    public void TimedSpawnWaitsForLevelTimeAndUpgradeThenAirdrops()
    {
        Save(saveDir, TimerUp);
        var s = new LevelScene();
        LevelManager.Instance.levels[0].levelTime = 2;
        var p = Point(s, new Vector3(0, 1, 20));
        p.spawnMode = SpawnMode.airdrop;
        var pad = Prefab(new GameObject("Pad")).AddComponent<ApcLandingPlatform>();
        pad.shute = LevelScene.Obj("Chute", pad.transform);
        pad.engines = new[] { LevelScene.Obj("Engine", pad.transform) };
        p.landingPrefab = pad.gameObject;
        // With levelTime 2 and the timer upgrade, nothing spawns through 11.75 s and the enemy
        // appears in the next quarter-second frame.
        Run(11.75f, 0.25f);
        Assert.Equal(0, Count<Enemy>());
        Frame(0.25f);
        var e = Object.FindObjectOfType<Enemy>().transform;
        // An airdrop starts the tank high, between y 8.5 and 10, and it sinks to the point's exact
        // position within 10 s, the chute then gone.
        Assert.InRange(e.position.y, 8.5f, 10);
        Run(3.5f, 0.25f);
        Assert.True(e.position.y > 1);
        Run(6.5f, 0.25f);
        Assert.Equal(new Vector3(0, 1, 20), e.position);
        Assert.Null(GameObject.Find("Chute"));
        Assert.Equal(11, GameObject.Find("Engine").transform.position.y, 3);
    }

    [Fact]
    public void EnemyFiltersAndDamageFollowModeAndDayTime()
    {
        Managers();
        LevelDataClass.levelMode = LevelModeEnum.hard1;
        // Each enemy has one filter off: 0 day, 1 night, 2 normal mode, 3 the first hard mode.
        Enemy[] e = Enumerable.Range(0, 4).Select(i =>
        {
            var x = Make<Enemy>();
            x.activeDay = i != 0; x.activeNight = i != 1; x.activeNormal = i != 2; x.activeHM1 = i != 3;
            x.bulletDamageHM1 = 2; x.bulletDamageHM2 = 3;
            return x;
        }).ToArray();
        Frame();
        // In hard1, enemies 0 (no day) and 3 (no hard1) go on the first frame, so the default time
        // counts as day; enemy 1 gets the hard1 damage of 2.
        Assert.Equal(new[] { true, false, false, true }, e.Select(x => x == null));
        Assert.Equal(2, e[1].bulletDamage);
        LevelDataClass.levelMode = LevelModeEnum.hard2;
        e[1].EnemyInit();
        Assert.Equal(3, e[1].bulletDamage);
        LevelDataClass.levelMode = LevelModeEnum.normal;
        LevelManager.Instance.currentLevel = 1;
        e[1].EnemyInit();
        e[2].EnemyInit();
        // Normal mode on currentLevel 1 uses bulletDamageNormal, never set here, hence 0; the next
        // frame removes e[2] (no normal) and e[1] (no night).
        Assert.Equal(0, e[1].bulletDamage);
        Frame();
        Assert.True(e[1] == null && e[2] == null);
    }

    [Fact]
    public void BulletStopsAtBuildingsOnlyIfToldWithEffect()
    {
        Managers();
        var at = new Vector3(5, 0, 0);
        LevelScene.Building(at);
        // b stays the prefab; pass and stop are live copies placed at the building, and only stop
        // has hitBuildings set.
        Bullet b = Bullet(), pass = Object.Instantiate(b, at, Quaternion.identity), stop = Object.Instantiate(b, at, Quaternion.identity);
        stop.hitBuildings = true;
        Frame();
        var fx = GameObject.Find("HitFX(Clone)");
        Assert.Equal(at, fx.transform.position);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == fx.name);
        Run(1.1f);
        // At 1.1 s the stopped bullet is gone while the passing one and the effect remain; the
        // effect goes within another second.
        Assert.True(stop == null && pass != null && fx != null);
        Run(1);
        Assert.True(fx == null);
    }

    [Fact]
    public void TurboLaserShootsTheLiveBuildingNearItsParent()
    {
        Managers();
        var t = Make<TurboLaser>("Laser", new GameObject("Ship").transform);
        t.transform.localPosition = Vector3.up;
        var m = Shot<LaserShotMover>("Shot");
        m.explosion = Prefab(new GameObject("Boom"));
        t.shot = m.gameObject;
        LevelScene.Building(new Vector3(6, 0, 0));
        // Decoys: a building 6 away on x and one at z -2 built with 0; the laser, one up from its
        // parent, is expected to hit the one at z 1.5.
        LevelScene.Building(new Vector3(0, 0, -2), 0);
        var b = LevelScene.Building(new Vector3(0, 0, 1.5f), 2);
        Run(0.15f);
        Assert.Equal(1, Count<LaserShotMover>());
        Assert.Equal(1.5f, b.hitPoints);
        Assert.NotNull(GameObject.Find("Boom(Clone)"));
    }
}
