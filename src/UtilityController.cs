/*
 * Pushes the rigidbody along the given direction, with its y forced to 2 and the force scaled to
 * 250.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class UtilityController : MonoBehaviour
{
    public int scoreValue;

    public void HandleUpdate(Vector3 gVector)
    {
        gVector.y = 2f;
        gVector = gVector.normalized * 250f;
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
            rb.AddForce(gVector);
    }
}
