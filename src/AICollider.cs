/*
 * Tracks which Building-tagged objects are inside a trigger sphere: Start copies radius onto the
 * SphereCollider, trigger enter prunes dead buildings and adds new ones, and trigger exit removes
 * whatever left.
 */
using System.Collections.Generic;
using UnityEngine;

public class AICollider : MonoBehaviour
{
    public List<GameObject> objects;

    public float radius = 5f;

    // Start is called before the first frame update
    void Start()
    {
        SphereCollider col = GetComponent<SphereCollider>();
        col.radius = radius;
    }

    #region Events
    private void OnTriggerEnter(Collider other)
    {
        PurgeDeadObjects();
        if (other.gameObject.tag == "Building")
        {
            objects.Add(other.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        objects.Remove(other.gameObject);
    }

    #endregion

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    void PurgeDeadObjects()
    {
        // Every listed object needs a BuildingController; a building counts as dead once its hit
        // points reach zero or below.
        objects.RemoveAll(x => x.GetComponent<BuildingController>().IsAlive() == false);
    }
}
