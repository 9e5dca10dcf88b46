/*
 * Trigger volume for the fire breath. A building it touches is passed to the player's
 * rage-collision handling, and a utility object gets an update with zero force.
 * RefreshFirebreathForce re-aims the volume using the upgraded angle.
 */
using UnityEngine;

public class FireBreath : MonoBehaviour
{
    public PlayerColliderScript playerColliderScript;

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.CompareTag("Building"))
        {
            BuildingController bc = collision.gameObject.GetComponent<BuildingController>();
            if (bc == null)
            {
                Debug.Log("No BuildingController component on building " + collision.gameObject.name);
                return;
            }

            playerColliderScript.HandleRageCollision(bc);
        }
        else if (collision.gameObject.CompareTag("Utility"))
        {
            UtilityController uc = collision.gameObject.GetComponent<UtilityController>();
            if (uc != null)
                uc.HandleUpdate(Vector3.zero);
        }
    }

    public void RefreshFirebreathForce()
    {
        // Only the x angle comes from the upgrade; the y and z angles stay fixed.
        transform.localRotation = Quaternion.Euler(UpgradesManager.instance.FirebreathAngle, -270.0f, -180.0f);
    }
}
