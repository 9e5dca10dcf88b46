/*
 * Decides whether the daily reward is ready by comparing the current time with the claim time
 * stored in PersistentDataManager. A missing or unparsable stored time, or one a full day or more
 * away, marks the reward ready; otherwise the map screen's button receives the seconds left in the
 * 24-hour window. DailyRewardCollect stores the new claim time in round-trip format, bumps the
 * counters, saves and rechecks.
 */
using PritaLor;
using System;
using UnityEngine;

public class DailyRewardController : MonoBehaviour
{
    DateTime now;
    DateTime lastRewardClaimedTime;
    int daysRewarded = 0;
    private const string FMT = "O";
    public static DailyRewardController instance;
    public UIMapScreen _uiMapScreen;

    private void Awake()
    {
        DailyRewardController.instance = this;
    }

    private void Start()
    {
        InitializeTimer();
    }

    void InitializeTimer()
    {
        this.InitializeDate();
        this.CheckRewards();

    }

    public void InitializeDate()
    {
        now = DateTime.Now;
    }

    public void CheckRewards()
    {
        string timeStr = PersistentDataManager.Instance.dailyReward.lastRewardClaimedTime;
        DateTime expirationDate;
        if (!DateTime.TryParse(timeStr, out expirationDate))
        {
            timeStr = string.Empty;
        }
        if (!string.IsNullOrEmpty(timeStr))
        {
            lastRewardClaimedTime = DateTime.ParseExact(timeStr, FMT, System.Globalization.CultureInfo.InvariantCulture);
            TimeSpan ts = now - lastRewardClaimedTime;
            // Whole days come from absolute hours divided by 24: 30 hours gives 1, 23 hours gives
            // 0.
            int daysCount = (int)(Math.Abs(ts.TotalHours) / 24);
            if (daysCount == 0)
            {
                // Ten hours after a claim this gives 86400 minus 36000, or 50400 seconds left.
                _uiMapScreen.dayliRewardButton.secondsLeft = 24*60*60 - (int)ts.TotalSeconds;
            }
            else if (daysCount >= 1)
            {
                DailyRewardConfirmed();
            }
        }
        else
        {
            DailyRewardConfirmed();
        }
    }

    void DailyRewardConfirmed()
    {
        _uiMapScreen.dayliRewardButton.secondsLeft = 0;
        _uiMapScreen.dailyExclamation.Show();
    }

    public void DailyRewardCollect()
    {
        _uiMapScreen.dailyExclamation.Hide();
        InitializeDate();
        PersistentDataManager.Instance.dailyReward.lastRewardClaimedTime = now.ToString(FMT);
        PersistentDataManager.Instance.dailyReward.daysRewarded++;
        PersistentDataManager.Instance.dailyReward.rewardsInRow++;
        PersistentDataManager.Instance.Save();
        CheckRewards();
    }
}
