/*
 * Models a destructible building whose parts swap to broken versions as hit points fall. Start
 * prepares each part for the level's day or night, hiding broken meshes and effects and toggling
 * lights. HandleUpdate subtracts damage and, at zero or below, reports the crash to LevelManager,
 * disables the collider and spawns pickups through SpawnBonuses, then swaps every part whose
 * hpTrigger is at or above the remaining hit points and pushes its debris.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Collider))]
public class BuildingController : MonoBehaviour
{
    public LevelTaskType objectType = LevelTaskType.Buildings;
    public int scoreValue = 30;
    public float hitPoints = 1f;

    public GameObject lights;

    public BuildingStruct[] buildingParts;

    public string destroySound = string.Empty;

    Vector3 torqueVector;

    Collider myCollider;

    SoundManager soundManager;

    void Start()
    {
        soundManager = SoundManager.Instance;
        myCollider = gameObject.GetComponent<Collider>();
        foreach (BuildingStruct b in buildingParts)
        {
            if (LevelManager.Instance.GetCurrentLevel().dayTime == DayNightTime.Day)
            {
                Renderer ren = b.buildingMesh.GetComponent<Renderer>();
                if (ren != null)
                {
                    foreach (Material m in b.buildingMesh.GetComponent<Renderer>().materials)
                    {
                        m.SetFloat("_EmissionStrength", 0);
                    }
                }
            }
            if (b.brokenMesh)
            {
                b.brokenMesh.SetActive(false);
            }

            if (b.buildingFX)
            {
                b.buildingFX.SetActive(false);
            }
        }

        if (lights != null)
        {
            if (LevelManager.Instance.GetCurrentLevel().dayTime == DayNightTime.Night)
            {
                lights.SetActive(true);
            }
            else
            {
                lights.SetActive(false);
            }
        }

        torqueVector = new Vector3();
    }
    public bool IsAlive()
    {
        return hitPoints > 0;
    }

    public bool IsLowBuilding()
    {
        return hitPoints <= 1;
    }

    public void HandleUpdate(float hitAmount, Vector3 gVector = default(Vector3))
    {
        hitPoints -= hitAmount;
        // Random.Range with ints excludes the upper bound, so this plays Building_Crash0 or
        // Building_Crash1.
        soundManager.Play("Building_Crash" + Random.Range(0,2).ToString());
        if (lights != null)
        {
            lights.SetActive(false);
        }
        if (!IsAlive())
        {
            if (destroySound != string.Empty)
            {
                soundManager.Play(destroySound);
            }
            LevelManager.Instance.OnCrashed(objectType);
            myCollider.enabled = false;
			SpawnBonuses();
        }

        // The push gets a fixed upward part before scaling: a gVector of (3,0,4) becomes (3,2,4),
        // length about 5.39, then is scaled to length 250.
        gVector.y = 2f;
        gVector = gVector.normalized * 250f;
        foreach (BuildingStruct b in buildingParts)
        {
            // The test uses hit points after this hit: starting at 3 and hit by 1 leaves 2, so
            // every part with hpTrigger 2 or more is swapped.
            if (b.hpTrigger >= hitPoints)
            {
                if (b.buildingFX)
                {
                    b.buildingFX.SetActive(true);
                    Destroy(b.buildingFX, 8);
                }

                if (b.buildingMesh)
                {
                    b.buildingMesh.SetActive(false);
                    Destroy(b.buildingMesh,3);
                }

                if (b.brokenMesh)
                {
                    b.brokenMesh.SetActive(true);
                    Rigidbody[] parts = b.brokenMesh.GetComponentsInChildren<Rigidbody>();

                    foreach (Rigidbody r in parts)
                    {
                        r.AddForce(gVector);
                        // Each debris rigidbody gets the same push but its own random torque, with
                        // whole-number components from -200 to 199.
                        torqueVector.x = Random.Range(-200, 200);
                        torqueVector.y = Random.Range(-200, 200);
                        torqueVector.z = Random.Range(-200, 200);
                        r.AddTorque(torqueVector);
                    }
                }
            } 
        }
    }

	public void SpawnBonuses()
	{
		Vector3 pos = transform.position;
		Vector3 playerPos = GameObject.FindGameObjectWithTag("Godzilla").transform.position;
		BoxCollider myBoxCollider = GetComponent<BoxCollider>();
		if (myBoxCollider)
		{
			// The box center is rotated into world orientation and added, then the height reset to
			// the building's base plus 0.5, so pickups start over the footprint's center.
			Vector3 wsCenter = transform.rotation * myBoxCollider.center;
			pos += wsCenter;
			Vector3 orginalpos = transform.position;
			pos.y = orginalpos.y;
			pos.y += 0.5f ;
		}

		PlayerColliderScript plColScr = FindObjectOfType<PlayerColliderScript>();

		int numOfBonuses = UnityEngine.Random.Range(2, 5);
		for (int i = 0; i < numOfBonuses; i++)
		{
			GameObject newBonus = Instantiate(plColScr.radiationBonusPrefab);
			newBonus.transform.position = pos;
			float randSpawnDistance = 3.5f;
			// Each pickup slides over 1.5 seconds to a random point up to 1.75 units from pos
			// along x and along z.
			Vector3 finalSpawnPos = pos +  new Vector3((UnityEngine.Random.value - 0.5f) * randSpawnDistance, 0,  (UnityEngine.Random.value - 0.5f) * randSpawnDistance);
			newBonus.transform.DOMove(finalSpawnPos, 1.5f);
		}

		// Rage and fire-breath pickups roll independently against LevelManager's probabilities, so
		// one building may drop both or neither.
		if (Random.value < LevelManager.Instance.rageBonusSpawnProbability)
		{
			Instantiate(plColScr.rageBonusPrefab).transform.position = pos;
		}
		if (Random.value < LevelManager.Instance.firebreathBonusSpawnProbability)
		{
			Instantiate(plColScr.fireBreathBonusPrefab).transform.position = pos;
		}
	}
}

/// <summary>
/// One swappable piece of a building; hpTrigger is the hit-point level at or below which this piece
/// breaks.
/// </summary>
[System.Serializable]
public struct BuildingStruct
{
    public GameObject buildingMesh;
    public GameObject brokenMesh;
    public GameObject buildingFX;
    public float hpTrigger;
}
