/*
 * On pickup, counts one radiation, reports a Radiation task to LevelManager, then removes the
 * pickup.
 */
using UnityEngine;

public class RadiationBonusCollector : BonusCollector
{
    public override void CollectBonus()
    {
        LevelDataClass.radCollected++;
        LevelManager.Instance.OnCrashed(LevelTaskType.Radiation);
        Destroy(gameObject);
    }
}
