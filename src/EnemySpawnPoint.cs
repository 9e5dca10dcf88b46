/*
 * Spawns one enemy of the chosen type, either at Start or when a countdown of the level's time
 * plus the upgrade timer bonus runs out. SpawnEnemy instantiates the prefab with a random turn
 * about y, copies the day, night and mode flags onto its Enemy and reruns EnemyInit so those flags
 * apply. In airdrop mode the enemy starts at height 10 with a landing platform attached and tweens
 * down, calling OnLanded on arrival.
 */
using UnityEngine;
using DG.Tweening;
public class EnemySpawnPoint : MonoBehaviour
{
    public SpawnMode spawnMode;

    public EnemyType enemyType = EnemyType.apc;

    public bool spawnOnStart;

    public GameObject apcMiniPrefab;
    public GameObject apcPrefab;
    public GameObject tankPrefab;

    GameObject prefabLink;

    public GameObject landingPrefab;

    public GameObject dummyObject;

    float spawnTimer;

    bool spawned;

    public bool activeDay = true;
    public bool activeNight = true;
    public bool activeNormal = true;
    public bool activeHM1 = true;

    // Start is called before the first frame update
    void Start()
    {
        Destroy(dummyObject);
        if (enemyType == EnemyType.apcMini)
        {
            prefabLink = apcMiniPrefab;
        }
        if (enemyType == EnemyType.apc)
        {
            prefabLink = apcPrefab;
        }
        if (enemyType == EnemyType.tank)
        {
            prefabLink = tankPrefab;
        }
        if (spawnOnStart)
        {
            SpawnEnemy();
        }
        else
        {
            Level LM = LevelManager.Instance.GetCurrentLevel();
            // For a levelTime of 60 and a TimerValue of 15, the enemy appears 75 seconds after
            // Start.
            spawnTimer = LM.levelTime + UpgradesManager.instance.TimerValue;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!spawnOnStart && !spawned)
        {
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0)
            {
                SpawnEnemy();
            }
        }
    }

    public void SpawnEnemy()
    {
        GameObject rt = Instantiate(prefabLink, transform.position, transform.rotation);
        Vector3 rot = rt.transform.localRotation.eulerAngles;
        // Integer Random.Range excludes 180, so the added turn is a whole number from -180 to 179
        // degrees.
        rot.y += Random.Range(-180, 180);
        rt.transform.localRotation = Quaternion.Euler(rot);
        Enemy e = rt.GetComponent<Enemy>();
        e.activeDay = activeDay;
        e.activeNight = activeNight;
        e.activeNormal = activeNormal;
        e.activeHM1 = activeHM1;
        if (spawnMode == SpawnMode.airdrop)
        {
            GameObject landObj = Instantiate(landingPrefab, transform.position, transform.rotation);
            ApcLandingPlatform lander = landObj.GetComponent<ApcLandingPlatform>();
            landObj.transform.localRotation = Quaternion.Euler(rot);
            // The platform is parented to the enemy so it falls with it.
            landObj.transform.SetParent(rt.transform);
            Vector3 tmpPos = transform.position;
            // The drop starts from world height 10 whatever the spawn point's height, and lasts
            // four to six seconds.
            tmpPos.y = 10;
            rt.transform.position = tmpPos;
            rt.transform.DOMoveY(this.transform.position.y, Random.Range(4f, 6f)).OnComplete(() => {
                lander.OnLanded();
            });
        }
        rt.transform.SetParent(this.transform);
        spawned = true;
        e.EnemyInit();
    }
}

public enum SpawnMode
{
    spawn,
    airdrop
}

public enum EnemyType
{
    apcMini,
    apc,
    tank
}
