/*
 * Base end-of-level window. OnInit shows it, decides win or loss from destroyed versus total
 * enemies, and subscribes to rewarded-video results. Each exit (restart, menu, next level) first
 * saves data and may show an interstitial, with the chance the ad manager sets for wins or losses,
 * unless a rewarded video has finished since.
 */
using UnityEngine;
using UnityEngine.UI;
using PritaLor;

public class UIIngameEnd : UIBaseWindow
{
    public Text labelText;
    public GameObject frameWin;
    public GameObject frameLose;
    private bool isWin;
    /// <summary>
    /// Set when a rewarded video finishes, so the next exit skips one interstitial roll.
    /// </summary>
    private bool skipInterstitialOnce;
    private void OnLevelFinish(bool hasWon)
    {
        // Saving comes before the early return so it happens on every exit.
        PersistentDataManager.Instance.Save();

        if (skipInterstitialOnce)
        {
            skipInterstitialOnce = false;
            return;
        }
        float chance = UnityEngine.Random.Range(0f, 1f);
        float passedChance = AdManager.Instance.interstitialOnLevelWon;
        if (!hasWon)
        {
            passedChance = AdManager.Instance.interstitialOnLevelLost;
        }
        // A chance of 0 never shows an interstitial.
        if (chance < passedChance)
        {
            Debug.Log("Show Interstitial");
            AdManager.Instance.ShowInterstitial();
        }
    }

    public void LevelRestart()
    {
        OnLevelFinish(isWin);
        LevelManager.Instance.ReloadLevel();
    }

    public void LevelEnd()
    {
        OnLevelFinish(isWin);
        LevelManager.Instance.LoadMenu();
    }

    public void OnContinue()
    {
        OnLevelFinish(isWin);
        LevelManager.Instance.LoadNextLevel();
    }

    public virtual void OnInit()
    {
        Show();
        if (LevelDataClass.enemiesDestroyed >= LevelDataClass.enemiesCount)
        {                    
            isWin = true;
            frameLose.SetActive(false);
            SoundManager.Instance.Play("Godzilla_Rage");
        }
        else
        {
            isWin = false;
            frameWin.SetActive(false);
        }

        AdManager.Instance.onRewardedVideoCallback += OnRewardedVideoSkipInterstitial;
        skipInterstitialOnce = false;

    }

    void OnDestroy()
    {
        AdManager.Instance.onRewardedVideoCallback -= OnRewardedVideoSkipInterstitial;
    }

    public void OnRewardedVideoSkipInterstitial (bool isFinished)
    {
        if (isFinished)
        {
            print ("skipInterstitialOnce = true");
            skipInterstitialOnce = true;
        }
    }

}
