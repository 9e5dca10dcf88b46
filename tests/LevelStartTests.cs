/*
 * Covers starting a level from the map: a level button opens the play window, starting logs an
 * analytics event and loads the level through LoadingScene while its progress bar climbs. The play
 * window locks hard modes by the stars earned and starts them with their mode. Window builds a
 * play window with its lockers and three tiers of five star slots, inactive like a closed window.
 */
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelStartTests : GameTest
{
    static UIWindowPlay Window()
    {
        var w = Make<UIWindowPlay>();
        w.gameObject.SetActive(false);
        GameObject O() => LevelScene.Obj("o", w.transform);
        GameObject[] S() => new[] { O(), O(), O(), O(), O() };
        w.hardmode1Locker = O(); w.hardmode2Locker = O(); w.starsHM1 = O(); w.starsHM2 = O();
        w.starsTier1 = S(); w.starsTier2 = S(); w.starsTier3 = S();
        return w;
    }

    [Fact]
    public void LevelButtonStartsTheLevel()
    {
        Managers();
        LevelLoader l = null;
        // When LoadingScene loads, its loader objects are built and kept so the bar can be read.
        SceneManager.sceneLoaded += (sc, _) => { if (sc.name == "LoadingScene") l = Scenes.LevelLoader(); };
        var b = Make<UILevelButtonWidget>();
        b.windowPlay = Window();
        // levelId is counted from 1, so button 1 logs level0_start and loads the scene Level1.
        b.levelId = 1;
        b.OnClick();
        Assert.True(b.windowPlay.IsActive());
        Appodeal.bannerShowing = true;
        AnalyticsEvent.Reset();
        b.windowPlay.LevelStart();
        var e = AnalyticsEvent.events.Single();
        Assert.Equal(("level0_start", LevelModeEnum.normal, "Level1"), (e.name, e.data["mode"], LevelLoader.levelToLoad));
        var bar = new List<float>();
        // Waits up to 20 frames for Level1, reading the bar on each frame in LoadingScene; the bar
        // may never fall, must pass through a value between 0 and 1, and ends at 1 with the banner
        // hidden.
        for (int i = 0; i < 20 && SceneManager.GetActiveScene().name != "Level1"; i++)
        {
            EngineHost.Frame();
            if (SceneManager.GetActiveScene().name == "LoadingScene") bar.Add(l.progressBar.value);
        }
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(bar.OrderBy(v => v), bar);
        Assert.Contains(bar, v => v > 0 && v < 1);
        Assert.Equal((1f, "Starting...", false), (bar.Last(), l.loadingText.text, Appodeal.bannerShowing));
    }

    [Fact]
    public void PlayWindowLocksHardModesByStars()
    {
        Managers();
        var w = Window();
        var d = PersistentDataManager.Instance.levelData;
        // Level index 2 has three normal and three HM1 stars plus the HM1 enemy star, but not the
        // normal enemy star, so hard1 stays locked.
        for (int i = 0; i < 3; i++) d[2].starsEarned[i] = d[2].starsEarnedHM1[i] = true;
        d[2].enemyStarEarnedHM1 = true;
        w.Init(2);
        bool[] On(params GameObject[] s) => s.Select(o => o.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, false }, On(w.hardmode1Locker, w.starsHM1, w.hardmode2Locker));
        Assert.Equal(new[] { false, false, true, true, true }, On(w.starsTier1));
        Assert.Equal(new[] { true, false, true, true, true }, On(w.starsTier2));
        // Adding the normal enemy star unlocks hard1 and shows its stars.
        d[2].enemyStarEarned = true;
        w.Init(2);
        Assert.Equal(new[] { false, true, true }, On(w.hardmode1Locker, w.starsHM1, w.starsTier1[0]));

        AnalyticsEvent.Reset();
        w.LevelStartHard1();
        w.LevelStartHard2();
        // Index 4 and -1 are out of range: LoadLevel returns false and levelToLoad stays Level3
        // from the hard starts.
        Assert.False(LevelManager.Instance.LoadLevel(4));
        Assert.False(LevelManager.Instance.LoadLevel(-1));
        Assert.Equal(new[] { "level2_start hard1", "level2_start hard2" }, AnalyticsEvent.events.Select(e => e.name + " " + e.data["mode"]));
        Assert.Equal("Level3", LevelLoader.levelToLoad);
    }
}
