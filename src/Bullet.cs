/*
 * Moves a projectile forward each frame at speed units per second and, on touching the
 * Godzilla-tagged object, applies damage through PlayerColliderScript; with hitBuildings set it
 * also stops on buildings.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed = 4.0f;

    public Transform target;
    public GameObject hitFX;

    public float damage;

    public bool hitBuildings;

    // Update is called once per frame
    void Update()
    {
        transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Godzilla")
        {
            other.gameObject.GetComponent<PlayerColliderScript>().DoDamage(damage);
            GameObject tmp = Instantiate(hitFX);
            tmp.transform.position = transform.position;
            Destroy(tmp, 2);
            // A hit spawns a two-second effect and removes the bullet one second later, so it
            // keeps moving until then.
            Destroy(this.gameObject,1);
        }

        if (hitBuildings && other.gameObject.tag == "Building")
        {
            GameObject tmp = Instantiate(hitFX);
            tmp.transform.position = transform.position;
            Destroy(tmp, 2);
            Destroy(this.gameObject,1);
        }
    }
}
