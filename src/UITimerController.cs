/*
 * Counts down the level time in a Text, once per second through a coroutine rather than every
 * frame. Start sets the length from the level's time plus the upgrade timer bonus, records the
 * start time and starts the loop. At 21 seconds or less the timer changes color, blinks and ticks.
 * At zero it announces the army, switches the task text to the enemy goal and shows
 * destroyed/total enemies. UpdateTimerText opens the win screen once all enemies are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using PritaLor;

[RequireComponent(typeof(Text))]
public class UITimerController : MonoBehaviour
{
    private float LevelTime = 300;
    
    public UIIngameWin uiIngameWin;
    public UIIngameLose uiIngameLose;

    public Color hurryColor;

    private PlayerColliderScript m_PlayerColliderScript;            // Reference to the player

    private float m_StartTime;
    private Text timerText;
    private Animator timerAnim;
    private WaitForSeconds delay;

    public static UITimerController instance;

    public UILevelTaskText uiLevelTask;
    public float timerTime = 300;

    private int winDelay = 0;

    private bool endTimeShown;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Needs an object tagged "Godzilla" that has a PlayerColliderScript.
        m_PlayerColliderScript = GameObject.FindGameObjectWithTag("Godzilla").GetComponent<PlayerColliderScript>();

        // Returns only when both screens are missing; the countdown coroutine then never starts.
        if (uiIngameWin == null && uiIngameLose == null)
        {
            Debug.Log("Game Timer don't have ref to GUIIngameEnd");
            return;
        }

        LevelTime = LevelManager.Instance.GetCurrentLevel().levelTime + UpgradesManager.instance.TimerValue;
        LevelManager.Instance.CalculateEnemies();
        LevelManager.Instance.ResetRadCollected();
        timerText = GetComponent<Text>();
        timerAnim = GetComponentInParent<Animator>();
        timerText.text = string.Empty;
        // Elapsed time uses scaled Time.time counted from Start, so the countdown stops while
        // timeScale is 0.
        m_StartTime = Time.time;
        // One WaitForSeconds is created once and reused on every tick.
        delay = new WaitForSeconds(1f);
        StartCoroutine(CoroutineUpdate());
    }

    IEnumerator CoroutineUpdate()
    {
        while (true)
        {
            DoUpdateTimer();
            yield return delay;
        }
    }

    void DoUpdateTimer()
    {
        // Retrieve time
        float time = Time.time - m_StartTime;

        // Calculate remaining time
        timerTime = LevelTime - time;

        // Update GUI Text
        UpdateTimerText(timerTime);

        // Runs on every tick from 21 seconds down until the army arrives, replaying the blink and
        // tick sound each second. With a LevelTime of 120 it begins after about 99 seconds.
        if (timerTime <= 21 && !endTimeShown)
        {
            timerText.color = hurryColor;
            timerAnim.Play("Timer_Blink");
            SoundManager.Instance.Play("ClockTick");
        }

        if (timerTime <= 0 && !uiIngameWin.IsActive())
        {
            // endTimeShown makes the announcement happen once and also ends the hurry branch
            // above.
            if(!endTimeShown)
            {
                m_PlayerColliderScript.uiController.windowInfo.ShowInfo("WARNING! ARMY ARRIVES!");

                uiLevelTask.ShowEnemiesTask();
                timerText.color = Color.white;
                timerAnim.Play("Timer_Idle");
                SoundManager.Instance.Stop("ClockTick");

                endTimeShown = true;
            }
        }
    }

    void UpdateTimerText(float time)
    {
        if(time <= 0)
        {
            // After time runs out, the display shows enemy progress instead of a clock.
            timerText.text = LevelDataClass.enemiesDestroyed + " / " + LevelDataClass.enemiesCount;	
            if (LevelDataClass.enemiesDestroyed >= LevelDataClass.enemiesCount && !uiIngameWin.IsActive())
            {
                PritaLor.GameManager.gm.pauseMode = true;
                // winDelay counts down one per tick while pauseMode stays set. At its value of 0
                // the win screen opens on the first tick all enemies are destroyed; a value of 2
                // would open it on the third.
                if (winDelay <= 0)
                {
                    PritaLor.GameManager.gm.pauseMode = false;
                    PersistentDataManager.Instance.Save();
                    uiIngameWin.OnInit();
                }
                else
                {
                    winDelay--;
                }
            }
            return;
        }

        // Formatted string for minutes and seconds
        int minutes = (int)time / 60;
        int seconds = (int)time % 60;

        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
