/*
 * Drives the level-select map. It shows coin and star totals, hides the popup windows at start,
 * and refreshes the lock, exclamation and star display of each child level button.
 * UpdateLevelButtons compares unlock costs with totalStars, which only UpdateStars fills, so Start
 * and ResetProgress call UpdateStars first. UpdateCash also refreshes the upgrade screen's widgets
 * and is hooked to the shop's onShopOperation callback, so a coin change redraws both.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIMapScreen : MonoBehaviour
{
	public Text gameCashText;
	public Text starsText;
	/// <summary>
	/// Cached by UpdateStars; UIWindowLocked also reads it to work out the stars still needed.
	/// </summary>
	public int totalStars;
	public UIWindowPlay windowPlay;
	public UIWindowLocked windowLocked;
	public UIWindowNoCoins windowNoCoins;
	public UIShopScreen windowShop;
	public UIInfoLabel windowInfo;
	public UIUpgradeScreen windowUpgrade;
	public GameObject cheatButton;
	public GameObject upgradeButton;
	public DailyRewardButton dayliRewardButton;
	public UIExclamationWidget upgradeExclamation;
	public UIExclamationWidget dailyExclamation;

	public UILevelButtonWidget[] levelButtons;

	void Start ()
	{
		UpdateCash();
		UpdateStars();
		windowPlay.Hide();
		windowLocked.Hide();
		windowNoCoins.Hide();
		windowShop.Hide();
		windowShop.onShopOperation += UpdateCash;

		UpdateLevelButtons();

		cheatButton.SetActive(false);
	}

	public void ShowWindowLocked()
	{
		windowLocked.Show();
	}

	/// <summary>
	/// A level is unlocked by the star total or by its stored flag (e.g. bought with coins); the
	/// result is written back into persistent data.
	/// </summary>
	public void UpdateLevelButtons()
	{
		PersistentLevelData[] tsk = PersistentDataManager.Instance.levelData;

		// Buttons are found again on every call, so the method only covers children that are
		// present at that moment.
		UILevelButtonWidget[] levels = this.GetComponentsInChildren<UILevelButtonWidget>();

		foreach (var lvl in levels)
		{
			if(lvl != null)
			{
				int levelIndex = lvl.levelId - 1;
				int star1 = 0;
				int star2 = 0;
				int star3 = 0;

				// A button with an out-of-range id is skipped; the buttons after it are still updated.
				if(levelIndex < 0 || levelIndex >= tsk.Length)
				{
					Debug.LogWarning("No level data found for " + levelIndex);
					continue;
				}

				// For example, an unlockStarsCost of 12 with 15 total stars unlocks the level even
				// when its stored flag is false.
				bool isUnlocked = tsk[levelIndex].unlocked || LevelManager.Instance.levels[levelIndex].unlockStarsCost <= totalStars;

				lvl.imgLock.SetActive(!isUnlocked);

				// The icon marks a level that stars have just opened. The flag is written true
				// right after, so the next refresh hides the icon again.
				if(isUnlocked == true && tsk[levelIndex].unlocked == false)
				{
					lvl.exclamationIcon.SetActive(true);
					lvl.exclamationIcon.SetActive(true);
				}
				else
				{
					lvl.exclamationIcon.SetActive(false);
				}

				tsk[levelIndex].unlocked = isUnlocked;

				// Counts earned flags per mode across four task slots and skips null arrays. The
				// enemy star adds a fifth, so each mode can have at most 5.
				for (int i = 0; i < 4; i++)
				{
					if(tsk[levelIndex].starsEarned != null && tsk[levelIndex].starsEarned[i])
					{
						star1++;
					}
					if(tsk[levelIndex].starsEarnedHM1 != null && tsk[levelIndex].starsEarnedHM1[i])
					{
						star2++;
					}
					if(tsk[levelIndex].starsEarnedHM2 != null && tsk[levelIndex].starsEarnedHM2[i])
					{
						star3++;
					}
				}
				if(tsk[levelIndex].enemyStarEarned)
				{
					star1++;
				}
				if(tsk[levelIndex].enemyStarEarnedHM1)
				{
					star2++;
				}
				if(tsk[levelIndex].enemyStarEarnedHM2)
				{
					star3++;
				}

				// Task star i fills slot 4 - i and the enemy star fills slot 0. For example, task
				// star 0 goes to slot 4.
				for (int i = 0; i < 4; i++)
				{
					// These reads have no null checks, so the three star arrays must exist with at
					// least four entries by this point.
					lvl.starsTier1[4 - i].SetActive(tsk[levelIndex].starsEarned[i]);
					lvl.starsTier2[4 - i].SetActive(tsk[levelIndex].starsEarnedHM1[i]);
					lvl.starsTier3[4 - i].SetActive(tsk[levelIndex].starsEarnedHM2[i]);
				}
				lvl.starsTier1[0].SetActive(tsk[levelIndex].enemyStarEarned);
				lvl.starsTier2[0].SetActive(tsk[levelIndex].enemyStarEarnedHM1);
				lvl.starsTier3[0].SetActive(tsk[levelIndex].enemyStarEarnedHM2);

				lvl.starsNormal.SetActive(!lvl.imgLock.activeSelf);
				// Shows the player's overall star count, not this level's.
				lvl.starsEarnedText.text = PersistentDataManager.Instance.GetStarsCount() + "/";
				lvl.starsNeededText.text = LevelManager.Instance.levels[levelIndex].unlockStarsCost.ToString();

				lvl.starsHM1.SetActive(false);

				// Hard mode 1 stars show once normal mode has at least 4 of its 5 stars, for
				// example 3 task stars plus the enemy star. Hard mode 2 uses the hard mode 1
				// count. UIWindowPlay uses the same thresholds for its lockers.
				if(star1 >= 4)
				{
					lvl.starsHM1.SetActive(true);
				}

				lvl.starsHM2.SetActive(false);

				if(star2 >= 4)
				{
					lvl.starsHM2.SetActive(true);
				}
			}
		}
	}

	public void UpdateCash()
	{
		gameCashText.text = PersistentDataManager.Instance.coinCount.ToString();
		// Keeps the upgrade widgets in step with the new coin count.
		windowUpgrade.RefreshWidgets();
	}

	public void ResetProgress()
	{
		PersistentDataManager.Instance.ResetSavedData();
		// Empties the level array before FillInitialData rebuilds it. The refreshes after that run
		// stars first so the buttons see the new total.
		PersistentDataManager.Instance.levelData = new PersistentLevelData[0];
		LevelManager.Instance.FillInitialData();
		
		UpdateCash();
		UpdateStars();
		UpdateLevelButtons();
	}

	public void UpdateStars()
	{
		totalStars = PersistentDataManager.Instance.GetStarsCount();
		starsText.text = totalStars.ToString();
	}
}
