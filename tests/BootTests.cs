/*
 * Runs the boot sequence against save files written into saveDir and checks the scene it ends in,
 * the counts saved, analytics, music, ads and purchase prices.
 */
using System.IO;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    /// <summary>
    /// Steps at most 30 frames while no scene or the loading scene is active; a boot still loading
    /// after that returns "LoadingScene" and fails the caller's assertion.
    /// </summary>
    static string RunBoot()
    {
        Scenes.Boot();
        for (int i = 0; i < 30 && SceneManager.GetActiveScene().name is null or "LoadingScene"; i++)
            EngineHost.Frame();
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void FirstLaunchSavesInitialCountsAndOpensTheFirstLevel()
    {
        Assert.Equal("Level1", RunBoot());
        Assert.True(File.Exists(Path.Combine(saveDir, "state.json")));
        Assert.Equal(1, PersistentDataManager.Instance.rageCount);
        Assert.Equal(3, PersistentDataManager.Instance.firebreathCount);
        Assert.True(PritaLor.GameManager.gm != null);
    }

    void Save(string json) => File.WriteAllText(Path.Combine(saveDir, "state.json"), json);

    static bool Music() => SoundManager.Instance.transform.Find("Sound0_music").GetComponent<AudioSource>().isPlaying;

    [Fact]
    public void AnOldSaveGetsItsBonusOnceAndALaterLaunchOpensTheMap()
    {
        // An old save, launched once with 100 coins: the boot is expected to count launch 2 and
        // add 5000 coins, marking version_2_0_0.
        Save("{\"coinCount\":100,\"rageCount\":4,\"firebreathCount\":2,\"timesLaunched\":1,\"levelData\":[{\"unlocked\":true},{\"unlocked\":true}]}");
        Assert.Equal("MenuMap", RunBoot());
        var p = PersistentDataManager.Instance;
        Assert.Equal((2, 5100, true), (p.timesLaunched, p.coinCount, p.version_2_0_0));
        var e = Assert.Single(AnalyticsEvent.events, x => x.name == "game_start").data;
        Assert.Equal("4 2", $"{e["rage_count"]} {e["firebreath_count"]}");
        Assert.True(Music() && Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        Assert.NotEqual("", IAP.Instance.GetProductLocalizedPriceString(IAP.kProductGold500));
        // Destroying the manager and reloading from disk shows the bonus is not paid again:
        // launches go to 3, coins stay at 5100.
        Object.Destroy(p.gameObject);
        EngineHost.Frame();
        Managers();
        Assert.Equal((3, 5100), (PersistentDataManager.Instance.timesLaunched, PersistentDataManager.Instance.coinCount));
    }

    [Fact]
    public void MutedSoundAndTheNoAdsMarkerKeepMusicAndAppodealOff()
    {
        Save("{\"soundMuted\":true,\"version_2_0_0\":true}");
        File.WriteAllText(Path.Combine(saveDir, "systeminfo.xml"), "0");
        Assert.Equal("Level1", RunBoot());
        Assert.False(Music() || Appodeal.isLoaded(Appodeal.INTERSTITIAL));
    }
}
