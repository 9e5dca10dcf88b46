/*
 * Drives an enemy gun that aims at the player's target dummy and fires while the player is inside
 * its trigger. Start points the barrel and turret constraints at the dummy and fills the clip. The
 * trigger callbacks switch the engaged flag on and off. Update calls Fire each frame while engaged
 * and while the enemy base is active, then counts any reload down and refills the clip from the
 * Enemy settings. Fire keeps to the fire rate, spawns scattered bullets and starts a reload when
 * the clip runs empty.
 */
using UnityEngine;
using UnityEngine.Animations;

public class EnemyWeapon : MonoBehaviour
{
    public Enemy _enemy;

    public GameObject turret;
    public GameObject barrel;
    public GameObject muzzle;
    public GameObject muzzleFire;

    public Bullet bullet;

    private bool engaged;
    private float lastShotTime;
    private int clipAmmo;
    private float reloadTimer;

    private Transform target;

    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Godzilla").GetComponent<PlayerColliderScript>().targetDummy;

        // Both constraints get the same single source at full weight, and SetSource replaces entry
        // 0. The barrel is also rolled 180 degrees about its look axis.
        ConstraintSource source = new ConstraintSource();
        source.sourceTransform = target;
        source.weight = 1;

        if (barrel != null && barrel.GetComponent<LookAtConstraint>() != null)
        {
            barrel.GetComponent<LookAtConstraint>().SetSource(0, source);
            barrel.GetComponent<LookAtConstraint>().roll = 180.0f;
        }

        if (turret != null && turret.GetComponent<AimConstraint>() != null)
        {
            turret.GetComponent<AimConstraint>().SetSource(0, source);
        }

        clipAmmo = _enemy.shotsInClip;

        engaged = false;
        muzzleFire.SetActive(false);
    }

    void Update()
    {
        if (engaged && _enemy.enemyBase.activeSelf)
            Fire();

        if (reloadTimer > 0)
        {
            reloadTimer -= Time.deltaTime;
            if (reloadTimer <= 0)
            {
                reloadTimer = 0;
                clipAmmo = _enemy.shotsInClip;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Godzilla")
        {
            engaged = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Godzilla")
        {
            engaged = false;
            muzzleFire.SetActive(false);
        }
    }

    void Fire()
    {
        // The minimum gap between shots is 60 / shotsPerMinute seconds; for example, 120 shots per
        // minute gives 0.5 s. No shot is fired while a reload is counting down.
        if ((Time.time - lastShotTime < 60.0f / _enemy.shotsPerMinute) || (reloadTimer > 0))
            return;

        if (!muzzleFire.activeSelf)
            muzzleFire.SetActive(true);

        Bullet bulletInstance = Instantiate(bullet, muzzle.transform.position, muzzle.transform.rotation);
        Vector3 bulletAngles = bulletInstance.transform.localRotation.eulerAngles;

        // Scatter changes only the pitch (x angle), picked uniformly within plus or minus
        // bulletScatter degrees. Each bullet is removed after 2 seconds.
        bulletAngles.x += Random.Range(-_enemy.bulletScatter, _enemy.bulletScatter);
        bulletInstance.transform.localRotation = Quaternion.Euler(bulletAngles);
        bulletInstance.damage = _enemy.bulletDamage;
        Destroy(bulletInstance.gameObject, 2);

        lastShotTime = Time.time;
        clipAmmo -= 1;

        if (clipAmmo <= 0)
        {
            reloadTimer = _enemy.reloadTime;
            muzzleFire.SetActive(false);
        }
    }
}
