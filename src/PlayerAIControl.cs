/*
 * Steers the player automatically by setting the left and right button flags on PlayerUserControl,
 * so the AI uses the same input path as touch or keys. A coroutine wakes every aiTimeTick seconds.
 * When the target is missing or no longer alive, it picks a new one from the near list, or else
 * the far list, and then turns toward it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PlayerAIControl : MonoBehaviour
{
    private PlayerUserControl control;
    public GameObject target;
    public float aiTimeTick = 0.5f;
    public float angle;

    public List<GameObject> nearObjects;
    public List<GameObject> farObjects;

    void Start()
    {
        control = GetComponent<PlayerUserControl>();
        AICollider[] colliders = GetComponentsInChildren<AICollider>();
        // Assumes at least two AICollider children: the first found supplies the near list and the
        // second the far list. The fields hold those list objects themselves, so they show
        // whatever the colliders currently contain.
        nearObjects = colliders[0].objects;
        farObjects = colliders[1].objects;

        StartCoroutine(UpdatePlayerMovement());
    }

    private IEnumerator UpdatePlayerMovement()
    {
        while (true)
        {
            yield return new WaitForSeconds(aiTimeTick);
            if (target == null || !target.GetComponent<BuildingController>().IsAlive())
            {
                FindNewTarget();
            }
            if (target != null)
            {
                FollowTarget();
            }
        }
    }

    private void FindNewTarget()
    {
        if (nearObjects.Count > 0)
        {
            target = nearObjects[0];
        }
        else if (farObjects.Count > 0)
        { 
            target = farObjects[0];
        }
        else
        {
            // With both lists empty, target keeps its previous value.
            Debug.Log("AI: no target to set");
            return;
        }
        Debug.Log("New target:" + target.name);
    }

    private void FollowTarget()
    {
        Vector3 dir = (target.transform.position - transform.position).normalized;
        Vector3 pDir = transform.forward;
        angle = Vector3.SignedAngle(transform.forward, dir, Vector3.up);
        // Hysteresis: between 10 and 30 degrees each flag keeps its last value, so a right turn
        // started at 31 degrees keeps going until the target is within 10.
        if (angle < 10)
        {
            control.rightButtonPressed = false;
        } else if (angle > 30)
        {
            control.rightButtonPressed = true;
        }
        if (angle > -10)
        {
            control.leftButtonPressed = false;
        } else if (angle < -30)
        {
            control.leftButtonPressed = true;
        }
    }
}
