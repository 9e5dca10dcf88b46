/*
 * Shows the current level's task counters and a one-line task description in the in-game HUD.
 * Start hides every counter, then turns on one per task that is not None, picks its image from
 * taskImages by task type, marks stars already earned in the active mode, and builds one
 * description per task using that mode's target count. While enabled, UpdateValue listens to
 * LevelManager.onLevelStatsChanged and rewrites each "collected/target" label. CheckNextTask steps
 * through the descriptions, and ShowEnemiesTask replaces them with the enemy goal and hides all
 * counters.
 */
using UnityEngine;
using PritaLor;
using UnityEngine.UI;

public class UILevelTaskText : MonoBehaviour
{
	public Text txt;
	public BuildingsCounterWidget[] counters;
	public Text tasksText;

	public Sprite[] taskImages;

	private string[] taskStringArray;
	private int currentTaskShow;

	private bool armyInfoShown;

	void Start ()
	{
		for (int i = 0; i < counters.Length; i++)
		{
			counters[i].gameObject.SetActive(false);
		}

		Level lvl1 = LevelManager.Instance.GetCurrentLevel();

		// One slot per LevelTaskType name, so the zero array below can be indexed by (int)type
		// just like the real stats array.
		int taskCount = System.Enum.GetNames(typeof(LevelTaskType)).Length;

		for (int i = 0; i < lvl1.tasks.Length; i++)
		{
			if(lvl1.tasks[i].type != LevelTaskType.None)
			{
				counters[i].gameObject.SetActive(true);
				counters[i].imgTask.sprite = taskImages[(int)lvl1.tasks[i].type];
			}
			// On the first level in normal mode, a Radiation task in slot 0 gets no counter, and
			// the description starts at the second task.
			if(i == 0 && lvl1.tasks[i].type == LevelTaskType.Radiation && LevelManager.Instance.currentLevel == 0 && LevelDataClass.levelMode == LevelModeEnum.normal)
			{
				counters[i].gameObject.SetActive(false);
				currentTaskShow = 1;
			}

			// && binds tighter than ||, so each mode is checked only against its own star array
			// for task i.
			if(LevelDataClass.levelMode == LevelModeEnum.normal && PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarned[i] || LevelDataClass.levelMode == LevelModeEnum.hard1 && PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarnedHM1[i] || LevelDataClass.levelMode == LevelModeEnum.hard2 && PersistentDataManager.Instance.levelData[LevelManager.Instance.currentLevel].starsEarnedHM2[i])
			{
				counters[i].imgStar.SetActive(true);
			}
			else
			{
				counters[i].imgStar.SetActive(false);
			}
		}

		// All-zero stats fill every counter with "0/target" before any stats event arrives; None
		// as the last stat makes no counter blink.
		UpdateValue(new int[taskCount], LevelTaskType.None);

		taskStringArray = new string[lvl1.tasks.Length];

		string actionString = string.Empty;

		for (int i = 0; i < taskStringArray.Length; i++)
		{
			if(lvl1.tasks[i].type == LevelTaskType.Radiation)
			{
				actionString = "Collect ";
			}
			else
			{
				actionString = "Crash ";
			}
			// The target is count in normal mode and countHM1 or countHM2 in the hard modes; for a
			// Radiation task with target 5 the text is "Collect 5 Radiation".
			int taskCount2 = lvl1.tasks[i].count;
			if(LevelDataClass.levelMode == LevelModeEnum.hard1)
			{
				taskCount2 = lvl1.tasks[i].countHM1;
			}
			if(LevelDataClass.levelMode == LevelModeEnum.hard2)
			{
				taskCount2 = lvl1.tasks[i].countHM2;
			}

			taskStringArray[i] = actionString + taskCount2 + " " + lvl1.tasks[i].type;

		}

		tasksText.text = taskStringArray[currentTaskShow];
		txt.text = "Hit and Smash!";
	}

	public void CheckNextTask()
	{
		// Stops at the last description, so later calls leave it unchanged.
		if(currentTaskShow < taskStringArray.Length - 1)
		{
			currentTaskShow++;
			tasksText.text = taskStringArray[currentTaskShow];
			// A normalized time of 0 restarts the animation from its start even when it is already
			// playing.
			tasksText.gameObject.GetComponent<Animator>().Play("TextTaskNew_Show", -1, 0f);
		}
	}

	public void ShowEnemiesTask()
	{
		tasksText.text = "Crash " + LevelDataClass.enemiesCount + " enemies!";
		tasksText.gameObject.GetComponent<Animator>().Play("TextTaskNew_Show", -1, 0f);

		for (int i = 0; i < counters.Length; i++)
		{
			counters[i].gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled widget gets no stat updates.
		LevelManager.onLevelStatsChanged += UpdateValue;
	}

	private void OnDisable()
	{
		LevelManager.onLevelStatsChanged -= UpdateValue;
	}

	private void UpdateValue(int[] stats, LevelTaskType lastUpdatedStat)
	{
		Level lvl = LevelManager.Instance.GetCurrentLevel();

		for (int i = 0; i < lvl.tasks.Length; i++)
		{
			if(lvl.tasks[i].type != LevelTaskType.None)
			{
				int taskCount = lvl.tasks[i].count;
				if(LevelDataClass.levelMode == LevelModeEnum.hard1)
				{
					taskCount = lvl.tasks[i].countHM1;
				}
				if(LevelDataClass.levelMode == LevelModeEnum.hard2)
				{
					taskCount = lvl.tasks[i].countHM2;
				}
				counters[i].raizedCounter.text = stats[(int)lvl.tasks[i].type] + "/" + taskCount;
				// Once the stat reaches the target, for example 7 of 7, the label turns green and
				// the star shows. Nothing here turns it back.
				if (stats[(int)lvl.tasks[i].type] >= taskCount)
				{
					counters[i].raizedCounter.color = Color.green;
					counters[i].imgStar.SetActive(true);
				}
				// Only the counter for the stat that just changed blinks, and only when that
				// counter is visible.
				if (lvl.tasks[i].type == lastUpdatedStat && counters[i].gameObject.activeSelf)
				{
					counters[i].anim.Play("Blink");
				}
			}
		}

		// armyInfoShown limits the completion message to one showing per widget instance.
		if(armyInfoShown == false && LevelManager.Instance.IsLevelTasksDone())
		{
			armyInfoShown = true;
			UIIngameController.instance.windowInfo.ShowInfo("Well Done!\nGet ready for enemy assault");
		}
	}
}
