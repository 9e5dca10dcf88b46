/*
 * Win window that builds a result row for each level task plus one for enemies, marks stars in
 * saved level data for the current mode, and totals and credits the rads earned. It extends
 * UIIngameEnd: OnInit fills the tasks first, then the base shows the window and sets the win
 * state. A rewarded video can then double the total: its callback credits the second share and a
 * real-time coroutine updates the text once the result arrives. Each fill also sends an analytics
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PritaLor;
using UnityEngine.Analytics;

public class UIIngameWin : UIIngameEnd
{
    public UITaskStatWidget widgetPrefab;
    public GameObject tasksContainer;
    public Text bonusText;
    public Text radCollectedText;
    public Text totalText;
    public GameObject totalX2Text;

    public Button x2Button;

    public UILevelTaskText _uILevelTaskText;

    /// <summary>
    /// The sum credited by FillTasks; the doubled video bonus adds this same amount again.
    /// </summary>
    private int rewardTotal;
    /// <summary>
    /// True from the watch click until the video callback arrives, and polled by ShowX2Text.
    /// </summary>
    private bool waitForRewardedVideoResultFlag;
    private bool isRewardedVideoWatched;


    /// <summary>
    /// Call once per win: every call adds new rows under tasksContainer and credits rewardTotal
    /// again.
    /// </summary>
    public void FillTasks()
    {
        int size;
        int starsEarned = 0;
        rewardTotal = 0;
        string taskText, incomeText;
        int allTaskBonus = 0;

        Level currentLevel = LevelManager.Instance.GetCurrentLevel();
        size = currentLevel.tasks.Length;

        int taskLength;
        for (int i = 0; i < size; i++)
        {
            taskLength = 0;
            // Hard modes read their own target counts, and an unknown mode leaves the target at 0.
            switch (LevelDataClass.levelMode)
            {
                case LevelModeEnum.normal:
                    taskLength = currentLevel.tasks[i].count;
                    break;
                case LevelModeEnum.hard1:
                    taskLength = currentLevel.tasks[i].countHM1;
                    break;
                case LevelModeEnum.hard2:
                    taskLength = currentLevel.tasks[i].countHM2;
                    break;
                default:
                    Debug.LogWarning("Bad level mode: " + LevelDataClass.levelMode);
                    break;
            }
            LevelTaskType currentTaskType = currentLevel.tasks[i].type;
            UITaskStatWidget newStat = Instantiate(widgetPrefab);

            // This only picks the verb for the row text; the task type name follows it.
            var actionText = string.Empty;
            switch (currentTaskType)
            {
                case LevelTaskType.Boats:
                    actionText = "Crash";
                    break;
                case LevelTaskType.Buildings:
                    actionText = "Crash";
                    break;
                case LevelTaskType.Cars:
                    actionText = "Crash";
                    break;
                case LevelTaskType.Cranes:
                    actionText = "Crash";
                    break;
                case LevelTaskType.Enemies:
                    actionText = "Eliminate";
                    break;
                case LevelTaskType.GasStation:
                    actionText = "Crash";
                    break;
                case LevelTaskType.Helicopters:
                    actionText = "Down";
                    break;
                case LevelTaskType.Oiltanks:
                    actionText = "Blast";
                    break;
                case LevelTaskType.Radiation:
                    actionText = "Collect";
                    break;
                case LevelTaskType.Trucks:
                    actionText = "Crash";
                    break;
                default:
                    Debug.LogWarning("Bad task type: " + currentTaskType);
                    break;
            }

            // Example: a Cars task of 10 reads "Crash 10 Cars".
            taskText = string.Format("{0} {1} {2}", actionText, taskLength, currentTaskType);

            // taskImages is indexed by the task type's enum value, so its order must match
            // LevelTaskType.
            newStat.imgTask.sprite = _uILevelTaskText.taskImages[((int)currentTaskType)];

            newStat.taskText.color = Color.red;
            newStat.doneImage.SetActive(false);
            incomeText = " 0";
            // On the first level in normal mode, a leading Radiation task is shown as "Complete
            // level" with a target of 0, so it passes whenever the stat is at least 0.
            if (i == 0 && currentTaskType == LevelTaskType.Radiation && LevelManager.Instance.currentLevel == 0 && LevelDataClass.levelMode == LevelModeEnum.normal)
            {
                // first task is Collect RAD for the first level
                taskLength = 0;
                taskText = "Complete level";
            }
            // stats is indexed by the task type's enum value. A met target turns the row green,
            // pays the mode's reward and counts a star.
            if (LevelManager.Instance.stats[((int)currentTaskType)] >= taskLength)
            {
                newStat.doneImage.SetActive(true);
                newStat.failedImage.SetActive(false);
                // Stars are only ever set true here and never cleared, so a star from an earlier
                // run persists.
                switch (LevelDataClass.levelMode)
                {
                    case LevelModeEnum.normal:
                        PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarned[i] = true;
                        incomeText = " " + currentLevel.tasks[i].reward.ToString();
                        rewardTotal += currentLevel.tasks[i].reward;
                        break;
                    case LevelModeEnum.hard1:
                        PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarnedHM1[i] = true;
                        incomeText = " " + currentLevel.tasks[i].rewardHM1.ToString();
                        rewardTotal += currentLevel.tasks[i].rewardHM1;
                        break;
                    case LevelModeEnum.hard2:
                        PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarnedHM2[i] = true;
                        incomeText = " " + currentLevel.tasks[i].rewardHM2.ToString();
                        rewardTotal += currentLevel.tasks[i].rewardHM2;
                        break;
                }

                newStat.taskText.color = Color.green;
                newStat.incomeText.color = Color.green;
                starsEarned++;
            }
            // The star icon reflects saved data, so it can show for a task failed this time but
            // met before.
            switch (LevelDataClass.levelMode)
            {
                case LevelModeEnum.normal:
                    newStat.starImage.SetActive(PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarned[i]);
                    break;
                case LevelModeEnum.hard1:
                    newStat.starImage.SetActive(PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarnedHM1[i]);
                    break;
                case LevelModeEnum.hard2:
                    newStat.starImage.SetActive(PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarnedHM2[i]);
                    break;
            }
            newStat.taskText.text = taskText;
            newStat.incomeText.text = incomeText;
            // worldPositionStays false keeps the prefab's local layout under the container.
            newStat.transform.SetParent(tasksContainer.transform, false);
            
        }

        // Counts the enemy row, so the all-tasks bonus needs every task plus the enemy task.
        // Example: 3 tasks make size 4, which needs 4 stars.
        size++;
        taskText = "Eliminate " + LevelDataClass.enemiesCount.ToString() + " enemies";
        UITaskStatWidget eliminateStat = Instantiate(widgetPrefab);
        // Uses the fixed sprite at index 8 for the enemy row.
        eliminateStat.imgTask.sprite = _uILevelTaskText.taskImages[8];
        eliminateStat.doneImage.SetActive(false);
        eliminateStat.taskText.color = Color.red;
        incomeText = " 0";
        // This is the same test as the win check in UIIngameEnd.OnInit, so on a win this row
        // always passes.
        if (LevelDataClass.enemiesDestroyed >= LevelDataClass.enemiesCount)
        {
            eliminateStat.doneImage.SetActive(true);
            eliminateStat.failedImage.SetActive(false);
            switch (LevelDataClass.levelMode)
            {
                case LevelModeEnum.normal:
                    PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].enemyStarEarned = true;
                    incomeText = " " + currentLevel.enemiesTaskReward.ToString();
                    rewardTotal += currentLevel.enemiesTaskReward;
                    break;
                case LevelModeEnum.hard1:
                    PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].enemyStarEarnedHM1 = true;
                    incomeText = " " + currentLevel.enemiesTaskRewardHM1.ToString();
                    rewardTotal += currentLevel.enemiesTaskRewardHM1;
                    break;
                case LevelModeEnum.hard2:
                    PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].enemyStarEarnedHM2 = true;
                    incomeText = " " + currentLevel.enemiesTaskRewardHM2.ToString();
                    rewardTotal += currentLevel.enemiesTaskRewardHM2;
                    break;
            }
            
            eliminateStat.taskText.color = Color.green;
            eliminateStat.incomeText.color = Color.green;
            starsEarned++;
        }
        switch (LevelDataClass.levelMode)
        {
            case LevelModeEnum.normal:
                eliminateStat.starImage.SetActive(PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].enemyStarEarned);
                break;
            case LevelModeEnum.hard1:
                eliminateStat.starImage.SetActive(PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].enemyStarEarnedHM1);
                break;
            case LevelModeEnum.hard2:
                eliminateStat.starImage.SetActive(PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].enemyStarEarnedHM2);
                break;
        }
        eliminateStat.taskText.text = taskText;
        eliminateStat.incomeText.text = incomeText;
        eliminateStat.transform.SetParent(tasksContainer.transform, false);

        // Without every star the bonus stays 0, but the line is still shown.
        if (starsEarned >= size)
        {
            switch (LevelDataClass.levelMode)
            {
                case LevelModeEnum.normal:
                    allTaskBonus = currentLevel.allTasksReward;
                    break;
                case LevelModeEnum.hard1:
                    allTaskBonus = currentLevel.allTasksRewardHM1;
                    break;
                case LevelModeEnum.hard2:
                    allTaskBonus = currentLevel.allTasksRewardHM2;
                    break;
            }
            bonusText.color = Color.green;
        }
        bonusText.text = "All tasks complete bonus: " + allTaskBonus;
        rewardTotal += allTaskBonus;
        radCollectedText.text = "Radiation collected: " + LevelDataClass.radCollected.ToString();

        // Collected radiation always counts toward the total, even if no task passed.
        rewardTotal += LevelDataClass.radCollected;
        if (LevelDataClass.radCollected > 0) radCollectedText.color = Color.green;
        if (rewardTotal > 0) totalText.color = Color.green;
        totalText.text = "Total earned: " + rewardTotal.ToString();

        // The doubled line stays hidden until a rewarded video is watched.
        totalX2Text.SetActive(false);
        // The double button appears only if a video is already loaded, and it is disabled when
        // there is nothing to double.
        x2Button.gameObject.SetActive(AdManager.Instance.IsRewardedVideoLoaded());
        if (rewardTotal <= 0)
        {
            x2Button.interactable = false;
        }
        else
        {
            x2Button.interactable = true;
        }
        // Credited at once and saved below; the video doubling only adds a second rewardTotal.
        PersistentDataManager.Instance.coinCount += rewardTotal;

        // A missing PlayerColliderScript only skips the coin display refresh.
        PlayerColliderScript player = GameObject.FindGameObjectWithTag("Godzilla").GetComponent<PlayerColliderScript>();
        if (player != null)
        {
            player.UpdateCoins();
        }
        
        PersistentDataManager.Instance.Save();

        PersistentGodzillaStats stats = PersistentDataManager.Instance.godzillaStats;
        // Sums the seven upgrade levels into one number for analytics.
        int upgradesCount = stats.firebreathLevel + stats.hpLevel + stats.hpRefillLevel + stats.magnetLevel + stats.rageLevel + stats.speedLevel + stats.timerLevel;
        // Example: currentLevel 2 gives the event name "level2_end".
        string eventName = "level" + LevelManager.Instance.currentLevel + "_end";
        var eventData = new Dictionary<string, object>();
        eventData.Add("reward", rewardTotal);
        eventData.Add("time", Time.timeSinceLevelLoad);
        eventData.Add("upgrades", upgradesCount);
        eventData.Add("stars", PersistentDataManager.Instance.GetStarsCount());
        AnalyticsEvent.Custom(eventName, eventData);
    }

    /// <summary>
    /// FillTasks runs first so the rows and total are ready before base.OnInit shows the window and
    /// pauses time.
    /// </summary>
    public override void OnInit()
    {
        FillTasks();
        base.OnInit();
    }

    /// <summary>
    /// The doubled total is shown once the video is known to have finished.
    /// </summary>
    public void OnRewardedWatchClick()
    {
        if (AdManager.Instance.IsRewardedVideoLoaded())
        {
            x2Button.interactable = false;
            // This handler runs alongside the skip-interstitial handler that base.OnInit
            // subscribed, so a finished video here also skips the next interstitial.
            AdManager.Instance.onRewardedVideoCallback += OnRewardedVideoX2Rads;
            // Set before showing the video, so a callback fired during ShowRewardedVideo still
            // clears it.
            waitForRewardedVideoResultFlag = true;
            AdManager.Instance.ShowRewardedVideo();
            StartCoroutine(ShowX2Text());
        }
    }

    /// <summary>
    /// Polls five times a second of real time (the win window keeps the game paused) until the video
    /// result arrives, then shows the doubled total only if it was watched.
    /// </summary>
    IEnumerator ShowX2Text()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(0.2f);
            // Once the flag clears, the loop ends whether or not the video was watched.
            if (!waitForRewardedVideoResultFlag)
            {
                
                if (isRewardedVideoWatched)
                {
                    print("X2 radiation text");
                    // Shows twice the credited total, matching the second credit made in the
                    // callback.
                    totalText.text = "Total earned: " + (rewardTotal * 2);
                    totalX2Text.SetActive(true);
                }
                break;
            }
        }
    }

    public void OnRewardedVideoX2Rads(bool isFinished)
    {
        // Unsubscribes first so each watch click credits at most once.
        AdManager.Instance.onRewardedVideoCallback -= OnRewardedVideoX2Rads;
        if (isFinished)
        {
            print("X2 radiation bonus!");
            // Adding rewardTotal again makes the player's earnings for the level twice the
            // original.
            PersistentDataManager.Instance.coinCount += rewardTotal;
            PersistentDataManager.Instance.Save();
        }
        // Set before clearing the flag that ShowX2Text waits on.
        isRewardedVideoWatched = isFinished;
        waitForRewardedVideoResultFlag = false;
    }
}
