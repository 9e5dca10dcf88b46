/*
 * Daily reward window holding seven fixed rad rewards. At start it marks each reward widget as
 * taken, current or upcoming from the saved count of rewarded days, and remembers the current
 * day's reward. Collecting adds that reward to the coin count, updates the map screen, reports the
 * collection to the daily reward controller and closes the window, which resumes time.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyReward : UIBaseWindow
{

    public struct DailyRewardStruct
    {
        public DailyRewardType rewardType;
        public int rewardValue;
    }
    
    public UIMapScreen _uiMapScreen;

    public GameObject rewardsContainer;
    /// <summary>
    /// The index is the zero-based day, so widget.day values must stay inside 0..6 because they
    /// index this array.
    /// </summary>
    DailyRewardStruct[] dailyRewards;
    private DailyRewardStruct currentReward;

    void Start()
    {
        dailyRewards = new DailyRewardStruct[] {
                            new DailyRewardStruct {
                                rewardType=DailyRewardType.rad,
                                rewardValue=50
                            },
                            new DailyRewardStruct {
                                rewardType=DailyRewardType.rad,
                                rewardValue=200
                            },
                            new DailyRewardStruct {
                                rewardType=DailyRewardType.rad,
                                rewardValue=200
                            },
                            new DailyRewardStruct {
                                rewardType=DailyRewardType.rad,
                                rewardValue=500
                            },
                            new DailyRewardStruct {
                                rewardType=DailyRewardType.rad,
                                rewardValue=200
                            },
                            new DailyRewardStruct {
                                rewardType=DailyRewardType.rad,
                                rewardValue=200
                            },
                            new DailyRewardStruct {
                                rewardType=DailyRewardType.rad,
                                rewardValue=1500
                            }
            };
        // This default is used if no active widget matches the current day.
        currentReward = dailyRewards[0];
        RefreshWidgets();
    }

    private void RefreshWidgets()
    {
        // Wraps the cycle: after all seven days are rewarded the saved count resets to 0, so day 1
        // comes again.
        if (PersistentDataManager.Instance.dailyReward.daysRewarded >= dailyRewards.Length)
        {
            PersistentDataManager.Instance.dailyReward.daysRewarded = 0;
        }

        // Clamping also turns a negative saved count into day 0. Example: 3 rewarded days makes
        // day index 3 current, worth 500.
        int currectDayTaken = Mathf.Clamp(PersistentDataManager.Instance.dailyReward.daysRewarded, 0, dailyRewards.Length - 1);

        // Inactive widgets are skipped, so their day never sets currentReward here.
        foreach (UIDailyRewardWidget widget in rewardsContainer.GetComponentsInChildren(typeof(UIDailyRewardWidget),false))
        {
            if (currectDayTaken == widget.day)
            {
                currentReward = dailyRewards[widget.day];   
            }
            widget.frame_ac.SetActive(currectDayTaken == widget.day);
            // Reads the frame just set, so exactly one of the two frames is visible.
            widget.frame_in.SetActive(!widget.frame_ac.activeSelf);
            widget.checkMark.SetActive(widget.day < currectDayTaken);
            widget.dayText.text = "Day " + (widget.day + 1);
            widget.dayText.color = widget.colorTaken;
            if (widget.day == currectDayTaken)
            {
                widget.dayText.color = widget.colorCurrent;
            }
            if (widget.day > currectDayTaken)
            {
                widget.dayText.color = widget.colorNext;
            }
            widget.valueText.text = dailyRewards[widget.day].rewardValue.ToString();
            // Past days show a check mark instead of their value.
            widget.valueText.gameObject.SetActive(!widget.checkMark.activeSelf);

            
        }
    }
    public void OnCollectPressed()
    {
        PersistentDataManager.Instance.coinCount += currentReward.rewardValue;
        _uiMapScreen.UpdateCash();
        _uiMapScreen.windowInfo.ShowInfo("Added +" + currentReward.rewardValue + " rads");
        DailyRewardController.instance.DailyRewardCollect();
        this.Hide();
    }
}

public enum DailyRewardType
{
    rad
}
