/*
 * Static per-run state shared across scenes: the chosen difficulty mode and counters for enemies
 * and collected radiation.
 */
using UnityEngine;

public enum LevelModeEnum
{
    normal,
    hard1,
    hard2
}

public static class LevelDataClass
{
    public static LevelModeEnum levelMode;

    public static int enemiesCount;
    public static int enemiesDestroyed;
    public static int radCollected;
}
