/*
 * Grants one rage charge on collection: plays a sound, increments the stored count, refreshes and
 * blinks the rage button, shows a notice, then destroys its own object.
 */
using UnityEngine;

public class RageBonusCollector : BonusCollector
{
    public override void CollectBonus()
    {
        SoundManager.Instance.Play("RageCollected");
        PersistentDataManager.Instance.rageCount += 1;
        m_PlayerColliderScript.UpdateRageButton();
        m_PlayerColliderScript.uiController.windowCollect.ShowInfo("+1 RAGE!");
        m_PlayerColliderScript.uiController.rageButton.gameObject.GetComponent<Animator>().Play("RageAdd_Blink");
        Destroy(gameObject);
    }
}
