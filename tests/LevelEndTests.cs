/*
 * Checks what happens when a level ends: the win screen's rows, bonus and totals per mode, the
 * rewarded video that doubles the pay, interstitials chosen by outcome, and unlocking and loading
 * the next level. End builds a fresh level scene, lets it start, then seeds the task stats and
 * enemy counters the end screens read. Saved reads the save file back from disk, so asserts on it
 * check what the game wrote rather than what it holds in memory. The deleted save in End means
 * every Saved call sees only the writes made after that scene was built.
 */
using System;
using System.IO;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelEndTests : GameTest
{
    string Save => Path.Combine(saveDir, "state.json");

    /// <summary>
    /// Parses state.json into a component on an inactive object, so the component is not woken and
    /// only the file's values end up in it.
    /// </summary>
    PersistentDataManager Saved()
    {
        var go = new GameObject();
        go.SetActive(false);
        var p = go.AddComponent<PersistentDataManager>();
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Save), p);
        return p;
    }

    /// <summary>
    /// r, b and c are the radiation, building and car counts; enemies and destroyed go into the
    /// global LevelDataClass counters. Deleting the save first makes a stale file from an earlier
    /// call impossible to read back.
    /// </summary>
    LevelScene End(int level, LevelModeEnum mode, int enemies, int destroyed, int r = 0, int b = 0, int c = 0)
    {
        EngineHost.Reset();
        File.Delete(Save);
        var s = new LevelScene(level, mode);
        // Stats are written only after this first frame has run the scene's start-up.
        EngineHost.Frame();
        int[] st = LevelManager.Instance.stats;
        st[(int)LevelTaskType.Radiation] = r;
        st[(int)LevelTaskType.Buildings] = b;
        st[(int)LevelTaskType.Cars] = c;
        LevelDataClass.enemiesCount = enemies;
        LevelDataClass.enemiesDestroyed = destroyed;
        return s;
    }

    /// <summary>
    /// One string per task row that the win window spawned under its container, in child order,
    /// taken from the field that f picks.
    /// </summary>
    static string[] Rows(LevelScene s, Func<UITaskStatWidget, object> f) =>
        s.win.tasksContainer.GetComponentsInChildren<UITaskStatWidget>().Select(r => f(r).ToString()).ToArray();

    [Fact]
    public void TimeUpPaysTheTasksDoublesAfterVideoAndOpensTheNextLevel()
    {
        // Level 0 in normal mode with no enemies, 10 buildings and 5 cars crashed; running 125
        // seconds in one-second steps lets the timer run out.
        var s = End(0, LevelModeEnum.normal, 0, 0, 0, 10, 5);
        PersistentDataManager.Instance.godzillaStats = new PersistentGodzillaStats { hpLevel = 1, magnetLevel = 2 };
        LevelDataClass.radCollected = 7;
        EngineHost.Run(125, 1);
        Assert.Equal(new[] { "Complete level", "Crash 10 Buildings", "Crash 5 Cars", "Eliminate 0 enemies" }, Rows(s, r => r.taskText.text));
        // 507 is 200 bonus plus 7 radiation plus 300 from the task rows.
        Assert.Equal(("All tasks complete bonus: 200", "Radiation collected: 7", "Total earned: 507"), (s.win.bonusText.text, s.win.radCollectedText.text, s.win.totalText.text));
        Assert.True(s.win.x2Button.gameObject.activeSelf && s.win.x2Button.interactable);
        Assert.Equal(507, Saved().coinCount);
        var e = AnalyticsEvent.events.Last();
        // upgrades is 3 here, the hpLevel of 1 plus the magnetLevel of 2 set above.
        Assert.Equal(("level0_end", 507, 3, 4), (e.name, (int)e.data["reward"], (int)e.data["upgrades"], (int)e.data["stars"]));
        Assert.InRange((float)e.data["time"], 120, 126);

        // A fully watched video doubles the saved coins to 1014 at once; the total text follows
        // only after a short run.
        s.win.OnRewardedWatchClick();
        Assert.Equal(1014, Saved().coinCount);
        EngineHost.Run(0.3f);
        Assert.Equal(("Total earned: 1014", true), (s.win.totalText.text, s.win.totalX2Text.activeSelf));
        // With default ad settings continuing from a win shows no interstitial, unlocks index 1
        // and loads the scene named Level2 through LoadingScene.
        s.win.OnContinue();
        Assert.Equal(0, Appodeal.interstitialsShown);
        Assert.True(Saved().levelData[1].unlocked);
        EngineHost.Frame();
        Assert.Equal(("LoadingScene", "Level2"), (SceneManager.GetActiveScene().name, LevelLoader.levelToLoad));
    }

    [Fact]
    public void WinScreenPaysByModeAndTheBonusOnlyForEveryRow()
    {
        // Hard1 with one of two enemies destroyed: the enemy row pays 0 yet shows its star because
        // enemyStarEarnedHM1 was already set. Only three of five HM1 stars get earned, the bonus
        // is 0 and coins are 100 + 200 + 100 = 400.
        var s = End(0, LevelModeEnum.hard1, 2, 1, 30, 20, 10);
        PersistentDataManager.Instance.levelData[0].enemyStarEarnedHM1 = true;
        Appodeal.Reset();
        s.win.OnInit();
        var d = PersistentDataManager.Instance.levelData[0];
        Assert.Equal(new[] { "Collect 30 Radiation", "Crash 20 Buildings", "Crash 10 Cars", "Eliminate 2 enemies" }, Rows(s, r => r.taskText.text));
        Assert.Equal(new[] { " 100", " 200", " 100", " 0" }, Rows(s, r => r.incomeText.text));
        Assert.Equal(new[] { "True", "True", "True", "True" }, Rows(s, r => r.starImage.activeSelf));
        Assert.Equal(new[] { true, true, true, false, false }, d.starsEarnedHM1);
        Assert.Equal(("All tasks complete bonus: 0", 400), (s.win.bonusText.text, PersistentDataManager.Instance.coinCount));
        Assert.False(s.win.x2Button.gameObject.activeSelf || s.win.frameWin.activeSelf);

        // Hard2 pays 150, 300, 150 and 300 per row, 900 in all, while the total shows 1500 since
        // every row is complete.
        s = End(0, LevelModeEnum.hard2, 1, 1, 50, 30, 15);
        s.win.OnInit();
        d = PersistentDataManager.Instance.levelData[0];
        Assert.Equal(new[] { " 150", " 300", " 150", " 300" }, Rows(s, r => r.incomeText.text));
        Assert.Equal(new[] { true, true, true, false, false }, d.starsEarnedHM2);
        Assert.True(d.enemyStarEarnedHM2);
        Assert.Equal("Total earned: 1500", s.win.totalText.text);

        // Level 1 with nothing done earns 0, and the x2 button stays visible but cannot be
        // pressed.
        s = End(1, LevelModeEnum.normal, 1, 0);
        s.win.OnInit();
        Assert.Equal("Collect 20 Radiation", Rows(s, r => r.taskText.text)[0]);
        Assert.Equal("Total earned: 0", s.win.totalText.text);
        Assert.True(s.win.x2Button.gameObject.activeSelf && !s.win.x2Button.interactable);
    }

    [Fact]
    public void InterstitialByOutcomeChanceAndEarlyClosedVideoPaysNothing()
    {
        var s = End(0, LevelModeEnum.normal, 1, 0);
        var a = AdManager.Instance;
        // Chances of 0 on a win and 1 on a loss make the restart after a loss show exactly one
        // interstitial.
        a.interstitialOnLevelWon = 0;
        a.interstitialOnLevelLost = 1;
        s.lose.OnInit();
        s.lose.LevelRestart();
        Assert.Equal(1, Appodeal.interstitialsShown);

        // Caches a new interstitial so the second one can be shown after the win.
        Appodeal.cache(Appodeal.INTERSTITIAL);
        a.interstitialOnLevelWon = 1;
        a.interstitialOnLevelLost = 0;
        LevelDataClass.enemiesDestroyed = 1;
        s.win.OnInit();
        // A video closed early counts as shown but pays nothing: coins stay at the 150 from the
        // one destroyed enemy and the x2 label stays hidden.
        Appodeal.closeVideoEarly = true;
        s.win.OnRewardedWatchClick();
        EngineHost.Run(0.3f);
        Assert.Equal((1, 150), (Appodeal.rewardedVideosShown, PersistentDataManager.Instance.coinCount));
        Assert.Equal(("Total earned: 150", false), (s.win.totalText.text, s.win.totalX2Text.activeSelf));
        s.win.LevelEnd();
        Assert.Equal(2, Appodeal.interstitialsShown);
        EngineHost.Frame();
        Assert.Equal("MenuMap", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void UnlockNextLevelAndTheLastLevelGoesToTheMenu()
    {
        // The default save has four levels with only index 0 unlocked; unlocking from index 1
        // opens index 2, and from the last index the next load goes to MenuMap.
        Managers();
        var m = LevelManager.Instance;
        m.currentLevel = 1;
        m.UnlockNextLevel();
        Assert.Equal(new[] { true, false, true, false }, Saved().levelData.Select(l => l.unlocked));
        m.currentLevel = 3;
        m.UnlockNextLevel();
        m.LoadNextLevel();
        EngineHost.Frame();
        Assert.Equal("MenuMap", SceneManager.GetActiveScene().name);
    }
}
