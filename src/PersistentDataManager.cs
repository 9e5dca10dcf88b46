/*
 * Keeps the player's saved progress as public fields of one component and stores them as JSON.
 * This covers currency, consumable counts, per-level unlocks and stars, upgrade levels and
 * daily-reward state. Awake sets the singleton, builds the save path and loads the file. Other
 * code edits the fields directly and calls Save to write the whole component back. Load keeps the
 * current values if the file is missing, unreadable or unparsable, then makes sure every level has
 * its three star arrays.
 */
using UnityEngine;
using System.IO;
using PritaLor;

public class PersistentDataManager : MonoBehaviour
{
    public int coinCount;
    public int rageCount;
    public int firebreathCount;
    public int timesLaunched;
    public bool soundMuted;
    public bool starterPackPurchased;

    [SerializeField]
    public PersistentLevelData[] levelData;

    [SerializeField]
    public PersistentGodzillaStats godzillaStats;

    public DailyRewardStruct dailyReward;

    /// <summary>
    /// Set once by GameManager after a one-time coin grant, and saved along with everything else.
    /// </summary>
    public bool version_2_0_0;

    string fileName;

    private static PersistentDataManager _instance;

    public static PersistentDataManager Instance
    {
        get
        {
            if (_instance == null)
                Debug.LogError("PersistentDataManager not present in the scene. Please add GameManager object");

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null)
        {
            if (GetComponent<GameManager>() == null)
                Debug.LogWarning("More than one PersistentDataManager in the scene");

            Destroy(gameObject);
        }
        else
        {
            _instance = this;

            // The save is state.json under the platform's persistent data path. Save, Load and
            // IsDataSaved all rely on this being set first.
            fileName = Application.persistentDataPath + "/state.json";

            Load();
        }
    }

    public void Save()
    {
        // JsonUtility writes the public and SerializeField fields, so any new field of those kinds
        // is saved as well.
        string jsonData = JsonUtility.ToJson(this);
        File.WriteAllText(fileName, jsonData);
    }

    public void Load()
    {
        if (!File.Exists(fileName))
        {
            return;
        }

        string jsonData = string.Empty;
        try
        {
            jsonData = File.ReadAllText(fileName);
        }
        catch (System.Exception)
        {
            Debug.Log("Persistent data missing");
        }

        if (jsonData != string.Empty)
        {
            try
            {
                // Overwrites only the fields present in the JSON; any others keep their current
                // values.
                JsonUtility.FromJsonOverwrite(jsonData, this);
            }
            catch (System.Exception)
            {
                Debug.Log("Persistent data corrupted");
            }
        }

        // Entries whose star arrays are missing get five false flags, matching the size set on
        // first launch.
        for (int i = 0; i < levelData.Length; i++)
        {
            if (levelData[i].starsEarned == null)
                levelData[i].starsEarned = new bool[5];

            if (levelData[i].starsEarnedHM1 == null)
                levelData[i].starsEarnedHM1 = new bool[5];

            if (levelData[i].starsEarnedHM2 == null)
                levelData[i].starsEarnedHM2 = new bool[5];
        }
    }

    public void ResetSavedData()
    {
        // Only the file is removed. Values in memory are not reset, and a later Save writes them
        // back.
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }
    }

    public bool IsDataSaved()
    {
        if (File.Exists(fileName))
        {
            return true;
        }
        return false;
    }

    public int GetStarsCount()
    {
        int result = 0;

        for (int i = 0; i < Instance.levelData.Length; i++)
        {
            if (Instance.levelData[i].starsEarned != null)
            {
                // Counts normal, HM1 and HM2 stars at the same index, plus each mode's enemy star.
                // For example, two normal stars, one HM1 star and the normal enemy star give 4 for
                // that level.
                for (int j = 0; j < Instance.levelData[i].starsEarned.Length; j++)
                {
                    if (Instance.levelData[i].starsEarned[j])
                        result++;

                    if (Instance.levelData[i].starsEarnedHM1[j])
                        result++;

                    if (Instance.levelData[i].starsEarnedHM2[j])
                        result++;
                }
            }

            if (Instance.levelData[i].enemyStarEarned)
                result++;

            if (Instance.levelData[i].enemyStarEarnedHM1)
                result++;

            if (Instance.levelData[i].enemyStarEarnedHM2)
                result++;
        }

        return result;
    }
}

/// <summary>
/// Saved per-level state, in the same order as LevelManager.levels.
/// </summary>
[System.Serializable]
public struct PersistentLevelData
{
    public bool unlocked;
    public bool freeplay;
    public bool[] starsEarned;
    public bool[] starsEarnedHM1;
    public bool[] starsEarnedHM2;
    public bool enemyStarEarned;
    public bool enemyStarEarnedHM1;
    public bool enemyStarEarnedHM2;
}

[System.Serializable]
public struct PersistentGodzillaStats
{
    public int firebreathLevel;
    public int hpLevel;
    public int magnetLevel;
    public int rageLevel;
    public int speedLevel;
    public int timerLevel;
    public int hpRefillLevel;
}

[System.Serializable]
public struct DailyRewardStruct
{
    public string lastRewardClaimedTime;
    public int daysRewarded;
    public int rewardsInRow;
}
