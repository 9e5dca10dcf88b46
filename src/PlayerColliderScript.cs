/*
 * Holds the player's combat state (hit points, score, rage and fire-breath timers, and the
 * buildings it is touching) and shows it in the in-game UI. Touching a building outside rage adds
 * it to a list and starts an attack animation. PlayerCombat then calls DelayAttackFinish, and
 * OnAttackFinish deals one point of damage to each listed building, scores those destroyed and
 * picks the next attack. During rage, a touch deals heavy damage at once. A rewarded-video
 * callback only raises a flag, and Update refreshes the counters on its next frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerColliderScript : MonoBehaviour
{
    public float rageTime = 0;
    public float firebreathTime = 0;

    public UIIngameController uiController;
    private Button rageButton, firebreathButton;
    private Text coinsText, scoreText;

    public GameObject spawnPoint;
    public GameObject radiationBonusPrefab, rageBonusPrefab, fireBreathBonusPrefab;

    public FireBreath fireBreath;
    public Transform targetDummy;

    private SoundManager soundManager;

    private Animator m_Animator;
    private bool m_IsAttacking;
    /// <summary>
    /// Buildings in contact that are waiting for attack damage; duplicates are kept out when they
    /// are added.
    /// </summary>
    private List<BuildingController> m_collidedWith;

    private int m_Score;

    private float hpAmount, hpMax;

    /// <summary>
    /// Set by the rewarded-video callback and cleared in Update, which then refreshes the coin text
    /// and both button counts.
    /// </summary>
    private bool updateUIOnceFlag;


    private void Start()
    {
        soundManager = SoundManager.Instance;

        if (uiController != null)
        {
            rageButton = uiController.rageButton;
            firebreathButton = uiController.fireBreathButton;
            coinsText = uiController.coinsText;
            scoreText = uiController.scoreText;
        } else
        {
            Debug.LogWarning("UIIngameController is not set in Player");
        }

        m_Animator = GetComponent<Animator>();
        m_IsAttacking = false;
        m_collidedWith = new List<BuildingController>(10);

        if (spawnPoint != null)
        {
            Vector3 v = spawnPoint.transform.position;
            // The integer overload of Random.Range excludes its maximum, so the spawn offset is a
            // whole number from -5 to 4.
            v.x += UnityEngine.Random.Range(-5, 5);
            transform.position = v;
        }

        fireBreath.gameObject.SetActive(false);
        fireBreath.RefreshFirebreathForce();

        hpMax = UpgradesManager.instance.HpAmount;
        // The maximum comes from the upgraded HP value, while the starting HP is looked up by the
        // stored HP level.
        hpAmount = UpgradesManager.instance.hpStartUpgrade.valuesArray[PersistentDataManager.Instance.godzillaStats.hpLevel];
        UpdateHP();

        StartCoroutine(LateStart(.1f));

        AdManager.Instance.onRewardedVideoCallback += OnRewardedVideo;
    }

    void OnDestroy()
    {
        AdManager.Instance.onRewardedVideoCallback -= OnRewardedVideo;
    }

    void OnRewardedVideo(bool isFinished)
    {
        if (isFinished)
        {
            print("updateUIOnceFlag = true");
            updateUIOnceFlag = true;
        }
    }

    IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        UpdateCoins();
        UpdateRageButton();
        UpdateFirebreathButton();
    }

    private void Update()
    {
        if (rageTime > 0)
        {
            rageTime -= Time.deltaTime;
            // Clamped to exactly zero because PlayerRageEmission tests rageTime == 0 to reset its
            // ignition timer.
            if (rageTime < 0)
            {
                rageTime = 0;
            }
            // If rage becomes active during an ordinary attack, every listed building takes the
            // rage hit once and the list is emptied, which ends that attack.
            if (m_IsAttacking)
            {
                m_IsAttacking = false;
                foreach (BuildingController bc in m_collidedWith)
                {
                    HandleRageCollision(bc);
                }
                m_collidedWith.Clear();
            }
        }
        m_Animator.SetBool("IsAttacking", m_IsAttacking);
        m_Animator.SetFloat("RageTime", rageTime);

        if (updateUIOnceFlag)
        {
            updateUIOnceFlag = false;
            UpdateCoins();
            UpdateRageButton();
            UpdateFirebreathButton();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Building"))
        {
            BuildingController buildingController = collision.gameObject.GetComponent<BuildingController>();
            if (buildingController == null)
            {
                Debug.Log("No BuildingController component on building " + collision.gameObject.name);
                return;
            }
            // During rage the hit lands immediately, and the building is not added to the attack
            // list.
            if (rageTime > 0)
            {
                HandleRageCollision(buildingController);
            }
            else if (!m_collidedWith.Contains(buildingController))
            {
                m_collidedWith.Add(buildingController);
                m_IsAttacking = true;
                // Picks the attack animation from the building's height; the matching PlayerCombat
                // state later triggers the damage.
                ApplyRandomAttackType(buildingController);
            }
        }
        else if (collision.gameObject.CompareTag("Utility"))
        {            
            UtilityController utilityController = collision.gameObject.GetComponent<UtilityController>();
            m_Score += utilityController.scoreValue;
            UpdateScore();
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.CompareTag("Building"))
        {
            BuildingController buildingController = collision.gameObject.GetComponent<BuildingController>();
            if (buildingController != null)
            {
                m_collidedWith.Remove(buildingController);
            }
            // Attacking stops only when the last touched building leaves contact.
            if (m_collidedWith.Count == 0)
            {
                m_IsAttacking = false;
            }
        }
    }

    public void ApplyRandomAttackType(BuildingController controller)
    {
        if (controller != null && !controller.IsLowBuilding())
        {
            // Integer Random.Range excludes the upper bound: tall buildings get attack 1 or 2, and
            // low buildings or a null controller get 3 or 4.
            m_Animator.SetInteger("AttackType", UnityEngine.Random.Range(1, 3));
        }
        else
        {
            m_Animator.SetInteger("AttackType", UnityEngine.Random.Range(3, 5));
        }
    }

    public void DelayAttackFinish(int attack, float delay)
    {
        StartCoroutine(WaitAndFinishAttack(attack, delay));
    }

    IEnumerator WaitAndFinishAttack(int attack, float delay)
    {
        yield return new WaitForSeconds(delay);
        OnAttackFinish(attack);
    }

    public void OnAttackFinish(int attack)
    {
        BuildingController buildingController = null;
        // Each building still alive takes one point of damage along the player's forward
        // direction. Any building not alive afterwards adds its score, and the last one still
        // alive is used to choose the next attack.
        foreach (BuildingController bc in m_collidedWith)
        {
            if (bc.IsAlive())
            {
                bc.HandleUpdate(1, (transform.forward));
            }
            if (!bc.IsAlive())
            {
                m_Score += bc.scoreValue;
                UpdateScore();
            } else
            {
                buildingController = bc;
            }
        }
        // Dead buildings are removed after the loop because changing a List while a foreach
        // enumerates it throws.
        m_collidedWith.RemoveAll(item => !item.IsAlive());
        if (buildingController != null)
        {
            ApplyRandomAttackType(buildingController);
        } else
        {
            m_IsAttacking = false;
        }
    }

    public void GoRage()
    {
        if (PersistentDataManager.Instance.rageCount > 0)
        {
            soundManager.Play("Godzilla_Rage");
            float rageDeltaTime = UpgradesManager.instance.RageTimerValue;
            // Starting rage from zero grants one extra second, and extending an active rage does
            // not. Example: with a timer value of 5, rage from idle lasts 6 seconds; pressing
            // again with 3 left gives 8.
            if (rageTime <= 0)
            {
                rageDeltaTime += 1;
            }
            rageTime += rageDeltaTime;
            PersistentDataManager.Instance.rageCount -= 1;
            UpdateRageButton();
        } else
        {
            // With no charges left, the shop opens on its first tab instead.
            uiController.uiShop.Show();
            uiController.uiShop.tabSelector.ChangeTab(0);
        }
    }

    public void FireBreath()
    {
        // Relies on OnFireBreathButtonClick to have checked for a positive charge count and for no
        // active rage or fire breath.
        PersistentDataManager.Instance.firebreathCount -= 1;
        UpdateFirebreathButton();
        firebreathTime = 4.5f;
        fireBreath.gameObject.SetActive(true);
        soundManager.Play("Godzilla_Rage");
        // Both ability buttons stay disabled until FireBreathStop, which PlayerCombat calls when
        // the FireBreath animator state exits.
        uiController.fireBreathButton.interactable = false;
        uiController.rageButton.interactable = false;
    }

    public void FireBreathStop()
    {
        fireBreath.gameObject.SetActive(false);
        uiController.fireBreathButton.interactable = true;
        uiController.rageButton.interactable = true;
    }

    public void UpdateRageButton()
    {
        if (rageButton == null)
        {
            return;
        }
        // The count label is found by name under the button's first child. It shows the charge
        // count, or "+" when none remain.
        Transform t = rageButton.transform.GetChild(0).Find("Count");
        if (t != null)
        {
            Text rageText = t.GetComponent<Text>();
            rageText.text = "+";
            if (PersistentDataManager.Instance.rageCount > 0)
            {
                rageText.text = PersistentDataManager.Instance.rageCount.ToString();
            }
        }
    }

    public void UpdateFirebreathButton()
    {
        if (firebreathButton == null)
        {
            return;
        }
        Transform t = firebreathButton.transform.GetChild(0).Find("Count");
        if (t != null)
        {
            Text rageText = t.GetComponent<Text>();
            rageText.text = "+";
            if (PersistentDataManager.Instance.firebreathCount > 0)
            {
                rageText.text = PersistentDataManager.Instance.firebreathCount.ToString();
            }
        }
    }

    public void UpdateCoins()
    {
        if (coinsText != null)
        {
            coinsText.text = PersistentDataManager.Instance.coinCount.ToString();
        }
    }

    public void UpdateScore()
    {
        if (scoreText != null)
        {
            scoreText.text = "Score: " + m_Score.ToString();
        }
    }

    public void UpdateHP()
    {
        if (uiController == null)
        {
            return;
        }
        // Example: 10 of 100 HP gives a fill of 0.1, which passes both thresholds and ends red.
        uiController.hpBar.fillAmount = hpAmount / hpMax;
        if (uiController.hpBar.fillAmount < 0.5f)
        {
            uiController.hpText.color = Color.yellow;
        }
        if (uiController.hpBar.fillAmount < 0.15f)
        {
            uiController.hpText.color = Color.red;
        }
        // HP is rounded up for display, so 0.2 remaining shows as 1.
        uiController.hpText.text = Mathf.CeilToInt(hpAmount).ToString() + "/" + hpMax.ToString();
    }

    public void DoDamage(float damageValue)
    {
        hpAmount -= damageValue;
        if (hpAmount <= 0)
        {
            hpAmount = 0;
            // Reaching zero HP calls OnInit on uiIngameWin.
            uiController.uiIngameWin.OnInit();
        }
        UpdateHP();
    }

    public void AddHealth(float healthValue)
    {
        hpAmount += healthValue;
        if (hpAmount > hpMax)
        {
            hpAmount = hpMax;
        }
        UpdateHP();
    }
        
    public void HandleRageCollision(BuildingController buildingController)
    {
        if (buildingController != null)
        {
            // A rage hit deals 10 damage with a zero direction vector and adds the building's
            // score.
            buildingController.HandleUpdate(10, new Vector3());
            m_Score += buildingController.scoreValue;
            UpdateScore();
        }
    }

    public void PlayFootstepSound(int foot)
    {
        // The sound name is the prefix plus the foot number; for example, 2 gives
        // Godzilla_Footstep2.
        soundManager.Play("Godzilla_Footstep" + foot.ToString());
    }
}
