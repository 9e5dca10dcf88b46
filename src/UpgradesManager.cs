/*
 * Keeps a price table and a value table for each upgrade, and reads the current value by indexing
 * the value table with the level saved in PersistentDataManager's godzillaStats. The first
 * instance to wake becomes the shared instance, and later ones leave it unchanged.
 */
using UnityEngine;

[System.Serializable]
public class Upgrade
{
    public int[] priceArray;
    // One entry longer than priceArray: index 0 is the value before any upgrade.
    public float[] valuesArray;
}

public class UpgradesManager : MonoBehaviour
{
    public static UpgradesManager instance;

    public Upgrade hpUpgrade;
    public Upgrade hpStartUpgrade;
    public Upgrade firebreathUpgrade;
    public Upgrade rageUpgrade;
    public Upgrade speedUpgrade;
    public Upgrade timerUpgrade;

    /// <summary>
    /// A saved level past the last index of valuesArray throws IndexOutOfRangeException.
    /// </summary>
    public float HpAmount { get { return hpUpgrade.valuesArray[Stats.hpLevel]; } }
    public float FirebreathAngle { get { return firebreathUpgrade.valuesArray[Stats.firebreathLevel]; } }
    public float RageTimerValue { get { return rageUpgrade.valuesArray[Stats.rageLevel]; } }
    public float SpeedValue { get { return speedUpgrade.valuesArray[Stats.speedLevel]; } }
    public float TimerValue { get { return timerUpgrade.valuesArray[Stats.timerLevel]; } }

    PersistentGodzillaStats Stats { get { return PersistentDataManager.Instance.godzillaStats; } }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }
}
