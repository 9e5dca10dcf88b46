/*
 * Holds an enemy's weapon settings and, in EnemyInit, destroys the enemy when its flags exclude
 * the current level's time of day or mode, then picks the bullet damage for the level mode.
 * EnemySpawnPoint copies its flags onto spawned enemies and calls EnemyInit right away, so for
 * spawned enemies it runs again when Start follows.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public GameObject enemyBase;

	public bool isAiming = false;
	public float bulletDamageNormal;
	public float bulletDamageHM1;
	public float bulletDamageHM2;
	public float bulletScatter;
	public int shotsPerMinute;
	public int shotsInClip;
	public int reloadTime;
	public float bulletDamage;
	
	public bool activeDay = true;
    public bool activeNight = true;
    public bool activeNormal = true;
    public bool activeHM1 = true;

	void Start()
	{

        EnemyInit();
	}

	public void EnemyInit()
	{
		Level LM = LevelManager.Instance.GetCurrentLevel();

        if ((!activeDay && LM.dayTime == DayNightTime.Day) || (!activeNight && LM.dayTime == DayNightTime.Night))
        {
            Destroy(this.gameObject);
        }
        if ((!activeNormal && LevelDataClass.levelMode == LevelModeEnum.normal))
        {
            Destroy(this.gameObject);
        }
        // hard2 has no matching flag, so mode filtering never removes an enemy there.
        if ((!activeHM1 && LevelDataClass.levelMode == LevelModeEnum.hard1))
        {
            Destroy(this.gameObject);
        }

        // Modes other than normal, hard1 and hard2 fall back to the normal damage.
        switch(LevelDataClass.levelMode)
        {
            case LevelModeEnum.normal:
                bulletDamage = bulletDamageNormal;
            break;
            case LevelModeEnum.hard1:
                bulletDamage = bulletDamageHM1;
            break;
            case LevelModeEnum.hard2:
                bulletDamage = bulletDamageHM2;
            break;
            default:
                bulletDamage = bulletDamageNormal;
            break;

        }
	}

	void Update()
	{
		
	}
}
