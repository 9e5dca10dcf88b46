/*
 * Holds the level table and the current level's task progress. Awake sets up the stats array, and
 * Start fills first-launch defaults into PersistentDataManager. Levels are loaded by setting
 * LevelLoader.levelToLoad and switching to the loading scene. During play, OnCrashed counts
 * destroyed objects per task type and notifies listeners. IsLevelTasksDone checks those counts
 * against the active mode's targets, and the unlock methods write unlocks to saved data.
 * CalculateEnemies counts the spawn points active for the current mode and time of day.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using PritaLor;

/// <summary>
/// Per-level settings edited in the inspector. Rewards are given once for normal mode and once for
/// each hard mode, using the HM1 and HM2 suffixes.
/// </summary>
[System.Serializable]
public class Level
{
    public string name;
    public bool unlocked;

    [HideInInspector]
    public int unlockCost;

    public int unlockStarsCost;

    [HideInInspector]
    public bool freeplay = false;

    [HideInInspector]
    public int freeplayCost;

    public DayNightTime dayTime;
    public LevelTask[] tasks;
    public int enemiesTaskReward;
    public int enemiesTaskRewardHM1;
    public int enemiesTaskRewardHM2;
    public int allTasksReward;
    public int allTasksRewardHM1;
    public int allTasksRewardHM2;

    public int levelTime;
}

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Receives the whole stats array, indexed by LevelTaskType, plus the type that just changed.
    /// </summary>
    public delegate void OnLevelStatsChanged(int[] stats, LevelTaskType lastUpdatedStat);

    public int initialCoinCount;
    public int initialRageCount = 1;
    public int initialFirebreathCount = 3;

    /// <summary>
    /// Subtracted from the spawn-point count at the end of CalculateEnemies.
    /// </summary>
    public int enemiesSubtract;
    
    [Range(0, 1)]
    public float rageBonusSpawnProbability = 0.01f;

    [Range(0, 1)]
    public float firebreathBonusSpawnProbability = 0.005f;

    [SerializeField]
    public Level[] levels;

    /// <summary>
    /// Index into levels; GetCurrentLevel indexes with it directly, so it must stay within the
    /// array.
    /// </summary>
    public int currentLevel;

    public int[] stats;

    public static OnLevelStatsChanged onLevelStatsChanged;

    private static LevelManager _instance;

    public static LevelManager Instance
    {
        get
        {
            if (_instance == null)
                Debug.LogError("LevelManager not present in the scene. Please add GameManager object");

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null)
        {
            if (GetComponent<GameManager>() == null)
                Debug.LogWarning("More than one LevelManager in the scene");

            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            _instance.Init();
        }
    }

    private void Init()
    {
        // One counter per LevelTaskType value, 12 in all, so stats[(int)type] is valid for every
        // type.
        int enumCount = System.Enum.GetNames(typeof(LevelTaskType)).Length;
        stats = new int[enumCount];
    }

    void Start()
    {
        FillInitialData();
    }

    public void FillInitialData()
    {
        // Array.Resize keeps existing saved entries and adds default ones for new levels, so this
        // matters on every launch, not only the first.
        System.Array.Resize<PersistentLevelData>(ref PersistentDataManager.Instance.levelData, levels.Length);

        //If there is none, means we launch the game firstly. Initialize save file with first 
        if (!PersistentDataManager.Instance.IsDataSaved())
        {
            PersistentDataManager.Instance.rageCount = initialRageCount;
            PersistentDataManager.Instance.firebreathCount = initialFirebreathCount;
            PersistentDataManager.Instance.coinCount = initialCoinCount;
            PersistentDataManager.Instance.starterPackPurchased = false;
            PersistentDataManager.Instance.soundMuted = false;

            PersistentDataManager.Instance.godzillaStats.firebreathLevel = 0;
            PersistentDataManager.Instance.godzillaStats.hpLevel = 0;
            PersistentDataManager.Instance.godzillaStats.magnetLevel = 0;
            PersistentDataManager.Instance.godzillaStats.rageLevel = 0;
            PersistentDataManager.Instance.godzillaStats.speedLevel = 0;
            PersistentDataManager.Instance.godzillaStats.timerLevel = 0;
            PersistentDataManager.Instance.godzillaStats.hpRefillLevel = 0;

            for (int i = 0; i < levels.Length; i++)
            {
                // Each mode stores five star flags per level, and the starting unlock and freeplay
                // state come from the inspector table. levelData holds structs, so indexing writes
                // into the array element itself.
                System.Array.Resize<bool>(ref PersistentDataManager.Instance.levelData[i].starsEarned, 5);
                System.Array.Resize<bool>(ref PersistentDataManager.Instance.levelData[i].starsEarnedHM1, 5);
                System.Array.Resize<bool>(ref PersistentDataManager.Instance.levelData[i].starsEarnedHM2, 5);
                PersistentDataManager.Instance.levelData[i].unlocked = levels[i].unlocked;
                PersistentDataManager.Instance.levelData[i].freeplay = levels[i].freeplay;
            }
        }
        else
        {
            // timesLaunched counts only launches that find an existing save, so the first launch
            // leaves it at 0.
            PersistentDataManager.Instance.timesLaunched++;
        }

        // Event (game_start)
        Dictionary<string, object> d = new Dictionary<string, object>();
        d["rage_count"] = PersistentDataManager.Instance.rageCount;
        d["firebreath_count"] = PersistentDataManager.Instance.firebreathCount;
        AnalyticsEvent.Custom("game_start", d);
    }

    void LoadLevel(string levelName)
    {
        // LevelLoader reads this static name once LoadingScene starts.
        LevelLoader.levelToLoad = levelName;
        SceneManager.LoadScene("LoadingScene");
    }

    public void CalculateEnemies()
    {
        LevelDataClass.enemiesCount = 0;
        LevelDataClass.enemiesDestroyed = 0;

        GameObject enemySpawnPoints = GameObject.Find("EnemySpawnPoints");

        Level level = LevelManager.Instance.GetCurrentLevel();
        foreach (EnemySpawnPoint spawnPoint in enemySpawnPoints.transform.GetComponentsInChildren<EnemySpawnPoint>())
        {
            bool shouldSpawn = false;
            // Normal and hard1 use each point's own flag, while hard2 counts every point. A point
            // inactive for the level's time of day is then excluded. For example, 10 points with 6
            // active in normal and by day, on a normal day level with enemiesSubtract 1, give 5.
            if (spawnPoint.activeNormal && LevelDataClass.levelMode == LevelModeEnum.normal)
                shouldSpawn = true;
            if (spawnPoint.activeHM1 && LevelDataClass.levelMode == LevelModeEnum.hard1)
                shouldSpawn = true;
            if (LevelDataClass.levelMode == LevelModeEnum.hard2)
                shouldSpawn = true;

            if (level.dayTime == DayNightTime.Day && !spawnPoint.activeDay)
                shouldSpawn = false;
            if (level.dayTime == DayNightTime.Night && !spawnPoint.activeNight)
                shouldSpawn = false;

            if (shouldSpawn)
                LevelDataClass.enemiesCount++;
        }

        LevelDataClass.enemiesCount -= enemiesSubtract;
    }

    public void ResetRadCollected()
    {
        LevelDataClass.radCollected = 0;
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene("MenuMap");
    }

    public bool LoadLevel(int levelIndex)
    {
        // An out-of-range index leaves currentLevel and stats untouched and returns false.
        if (levelIndex < 0 || levelIndex >= levels.Length)
        {
            Debug.LogWarning("Level not found: " + levelIndex);
            return false;
        }

        ResetStats();
        currentLevel = levelIndex;

        // The analytics event name includes the index; level 2 sends "level2_start" with the mode.
        string levelName = "level" + currentLevel + "_start";
        Dictionary<string, object> d = new Dictionary<string, object>();
        d.Add("mode", LevelDataClass.levelMode);
        AnalyticsEvent.Custom(levelName, d);

        LoadLevel(levels[levelIndex].name);

        return true;
    }

    public void ReloadLevel()
    {
        LoadLevel(currentLevel);
    }

    public void LoadNextLevel()
    {
        // On success LoadLevel has already advanced currentLevel, so the unlock below applies to
        // the newly loaded level, in both the inspector table and saved data.
        if (!LoadLevel(currentLevel + 1))
        {
            LoadMenu();
            Debug.LogWarning("No more levels, last one is " + currentLevel);
        }
        else
        {
            // Unlock level for the first time
            if (!PersistentDataManager.Instance.levelData[currentLevel].unlocked)
            {
                levels[currentLevel].unlocked = true;
                PersistentDataManager.Instance.levelData[currentLevel].unlocked = true;
                PersistentDataManager.Instance.Save();
            }
        }
    }

    public Level GetCurrentLevel()
    {
        return levels[currentLevel];
    }

    private void ResetStats()
    {
        System.Array.Clear(stats, 0, stats.Length);
    }

    public void OnCrashed(LevelTaskType type)
    {
        // Destroyed enemies are counted even after the timer runs out; task stats and listeners
        // update only while time remains.
        if (type == LevelTaskType.Enemies)
        {
            LevelDataClass.enemiesDestroyed++;
        }

        if (UITimerController.instance.timerTime <= 0.0f)
            return;

        stats[(int) type]++;

        if (onLevelStatsChanged != null)
            onLevelStatsChanged.Invoke(stats, type);
    }

    public bool IsLevelTasksDone()
    {
        Level level = GetCurrentLevel();

        foreach (LevelTask task in level.tasks)
        {
            // Default tasks are ignored, and an empty task list counts as done.
            if (task.type == LevelTaskType.Default)
                continue;

            int count = stats[(int)task.type];

            if ((LevelDataClass.levelMode == LevelModeEnum.normal && count < task.count) || 
                (LevelDataClass.levelMode == LevelModeEnum.hard1 && count < task.countHM1) ||
                (LevelDataClass.levelMode == LevelModeEnum.hard2 && count < task.countHM2))
                return false;
        }

        return true;
    }

    public void UnlockNextLevel()
    {
        // Only the saved flag changes here; the inspector table's unlocked field is left as is.
        if (currentLevel + 1 >= levels.Length)
            return;

        if (!PersistentDataManager.Instance.levelData[currentLevel + 1].unlocked)
        {
            PersistentDataManager.Instance.levelData[currentLevel + 1].unlocked = true;
            PersistentDataManager.Instance.Save();
        }
    }
}

/// <summary>
/// The values double as indexes into LevelManager.stats, so their order and count set that array's
/// layout.
/// </summary>
public enum LevelTaskType
{
    Default,
    None,
    Buildings,
    Cars,
    Boats,
    Helicopters,
    Trucks,
    Cranes,
    Enemies,
    Oiltanks,
    GasStation,
    Radiation
}

/// <summary>
/// Target count and reward for each mode. A task is met when the stat for its type reaches the
/// count for the active mode.
/// </summary>
[System.Serializable]
public class LevelTask
{
    public LevelTaskType type;
    public int count;
    public int countHM1;
    public int countHM2;
    public int reward;
    public int rewardHM1;
    public int rewardHM2;
}

public enum DayNightTime
{
    Day,
    Night
}
