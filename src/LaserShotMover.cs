/*
 * Moves a laser shot forward at 10 units per second. When it touches a building, it passes 0.5 to
 * the building's HandleUpdate and spawns an explosion at the shot's position, removed after 2
 * seconds.
 */
using UnityEngine;

public class LaserShotMover : MonoBehaviour
{
    public GameObject explosion;

    void Update()
    {
        transform.Translate(transform.forward * Time.deltaTime * 10, Space.World);
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "Building")
        {
            BuildingController bc = collision.gameObject.GetComponent<BuildingController>();
            bc.HandleUpdate(0.5f, Vector3.zero);
            var explosionInstance = GameObject.Instantiate(explosion);
            explosionInstance.transform.position = transform.position;
            Destroy(explosionInstance, 2.0f);
        }
    }
}
