/*
 * Pickup that grants one extra fire breath: it plays the pickup sound, raises the stored count,
 * refreshes and blinks the UI button, shows a notice and destroys itself.
 */
using UnityEngine;

public class FirebreathBonusCollector : BonusCollector
{
    public override void CollectBonus()
    {
        SoundManager.Instance.Play("RageCollected");
        PersistentDataManager.Instance.firebreathCount++;
        m_PlayerColliderScript.UpdateFirebreathButton();
        m_PlayerColliderScript.uiController.windowCollect.ShowInfo("+1 FIREBREATH!");
        m_PlayerColliderScript.uiController.fireBreathButton.gameObject.GetComponent<Animator>().Play("RageAdd_Blink");
        Destroy(gameObject);
    }
}
