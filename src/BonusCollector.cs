/*
 * When a collider tagged Godzilla enters this trigger and carries a PlayerColliderScript, stores
 * that script in the field and calls the subclass's CollectBonus.
 */
using UnityEngine;

public abstract class BonusCollector : MonoBehaviour
{
    protected PlayerColliderScript m_PlayerColliderScript;

    public abstract void CollectBonus();

    void OnTriggerEnter(Collider other)
    {
        if (!other.gameObject.CompareTag("Godzilla"))
            return;

        m_PlayerColliderScript = other.gameObject.GetComponent<PlayerColliderScript>();
        if (m_PlayerColliderScript != null)
            CollectBonus();
    }
}
