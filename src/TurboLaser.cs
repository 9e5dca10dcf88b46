/*
 * Turret that looks for a live building within 3 units of its parent, turns to face it and fires
 * shot prefabs at it until the building dies, then searches again. Shots are limited by a
 * 0.2-second cooldown, and each spawned shot is destroyed after 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurboLaser : MonoBehaviour
{
    public GameObject shot;
    WaitForSeconds delay;
    GameObject target;

    float lastShotTime;
    float shotCooldown = 0.2f;
    bool isShotReady = true;

    // Start is called before the first frame update
    void Start()
    {
        lastShotTime = Time.time;
        delay = new WaitForSeconds(1);
    }

    // Update is called once per frame
    void Update()
    {
        // Cooldown example: a shot at time 1.0 makes the turret ready on the first frame after
        // 1.2.
        if(!isShotReady && Time.time > lastShotTime + shotCooldown)
        {
            isShotReady = true;
        }
        if (target == null)
        {
            Collider[] hitColliders = Physics.OverlapSphere(transform.parent.transform.position, 3);
            if (hitColliders.Length > 0)
            {
                for (int i = 0; i < hitColliders.Length; ++i)
                {
                    // Colliders tagged Building are expected to carry a BuildingController; the
                    // first live one becomes the target.
                    if (hitColliders[i].gameObject.tag == "Building" && hitColliders[i].gameObject.GetComponent<BuildingController>().IsAlive())
                    {
                        target = hitColliders[i].gameObject;
                        transform.LookAt(hitColliders[i].gameObject.GetComponent<BoxCollider>().center);
                        break;
                    }
                }                
            }
        } else
        {
            // A dead target is dropped, and the next frame runs the search again.
            if (!target.GetComponent<BuildingController>().IsAlive())
            {
                target = null;                
            } else
            {
                transform.LookAt(target.transform); 
                // Called every frame while the target lives; Fire itself enforces the cooldown.
                Fire();
            }
        }
    }

    void Fire()
    {
        if(!isShotReady)
        {
            return;
        }
        GameObject obj = Instantiate(shot);
        obj.transform.position = transform.position;
        obj.transform.rotation = transform.rotation;
        Destroy(obj, 2);
        lastShotTime = Time.time;
        isShotReady = false;
    }

    /// <summary>
    /// Every second, fires one shot at the first Building-tagged collider within 2 units of the
    /// parent, widening the search to 4 units when nothing is found within 2.
    /// </summary>
    IEnumerator CheckTarget()
    {
        while (true)
        {
            Collider[] hitColliders = Physics.OverlapSphere(transform.parent.transform.position, 2);
            if (hitColliders.Length < 1)
            {
                hitColliders = Physics.OverlapSphere(transform.parent.transform.position, 4);
            }
            for (int i = 0; i < hitColliders.Length; ++i)
            {
                if (hitColliders[i].gameObject.tag == "Building")
                {                    
                    Debug.Log("Target locked: " + hitColliders[i].gameObject.name);
                    transform.LookAt(hitColliders[i].gameObject.transform);
                    Instantiate(shot, transform.position, transform.rotation);
                    break;
                }
            }
            yield return delay;
        }
    }
}
