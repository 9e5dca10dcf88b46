/*
 * Popup for an unlocked level. Init stores the 0-based index, shows the window, and updates the
 * hard-mode lockers and star display. Each start button sets LevelDataClass.levelMode before
 * LoadLevel; UILevelTaskText later reads that mode to pick targets and stars. UnlockPressed buys
 * freeplay for freeplayCost coins and saves.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIWindowPlay : UIBaseWindow
{
	public UIMapScreen mapscreen;
	public GameObject hardmode1Locker;
	public GameObject hardmode2Locker;
	public Text freeplayUnlockButtonText;
	public UIWindowNoCoins windowNoCoins;
	public GameObject[] starsTier1;
	public GameObject starsHM1;
	public GameObject[] starsTier2;
	public GameObject starsHM2;
	public GameObject[] starsTier3;
	int Id;

	public void Init(int iD)
	{
		Id = iD;
		Show();
		UpdateLockers();
		UpdateStars();
	}

	public void LevelStart()
	{
		LevelDataClass.levelMode = LevelModeEnum.normal;
		LevelManager.Instance.LoadLevel(Id);
	}

	public void LevelStartHard1()
	{
		LevelDataClass.levelMode = LevelModeEnum.hard1;
		LevelManager.Instance.LoadLevel(Id);
	}

	public void LevelStartHard2()
	{
		LevelDataClass.levelMode = LevelModeEnum.hard2;
		LevelManager.Instance.LoadLevel(Id);
	}

	public void UnlockPressed()
	{
		if (PersistentDataManager.Instance.coinCount >= LevelManager.Instance.levels[Id].freeplayCost)
		{
			PersistentDataManager.Instance.coinCount -= LevelManager.Instance.levels[Id].freeplayCost;
			mapscreen.UpdateCash();
			PersistentDataManager.Instance.levelData[Id].freeplay = true;
			PersistentDataManager.Instance.Save();
		}
		else
		{
			windowNoCoins.Init();
		}
	}

	void UpdateLockers()
	{
		// Earned stars per mode: up to four task stars plus the enemy star, skipping null arrays.
		int star1 = 0;
		int star2 = 0;

		for (int i = 0; i < 4; i++)
		{
			if(PersistentDataManager.Instance.levelData[Id].starsEarned != null && PersistentDataManager.Instance.levelData[Id].starsEarned[i])
			{
				star1++;
			}
			if(PersistentDataManager.Instance.levelData[Id].starsEarnedHM1 != null && PersistentDataManager.Instance.levelData[Id].starsEarnedHM1[i])
			{
				star2++;
			}
		}
		if(PersistentDataManager.Instance.levelData[Id].enemyStarEarned)
		{
			star1++;
		}
		if(PersistentDataManager.Instance.levelData[Id].enemyStarEarnedHM1)
		{
			star2++;
		}

		// Hard mode 1 stays locked until normal mode has at least 4 of its 5 stars, for example
		// all four task stars without the enemy star. Hard mode 2 waits the same way on hard mode
		// 1. The map uses the same thresholds.
		hardmode1Locker.SetActive(star1 < 4);
		hardmode2Locker.SetActive(star2 < 4);
		starsHM1.SetActive(star1 >= 4);
		starsHM2.SetActive(star2 >= 4);
	}

	void UpdateStars()
	{
		// Same slot layout as on the map: task star i goes to slot 4 - i, and the enemy star to
		// slot 0.
		for (int i = 0; i < 4; i++)
		{
			// These reads have no null checks, so all three star arrays must hold at least four
			// entries.
			starsTier1[4 - i].SetActive(PersistentDataManager.Instance.levelData[Id].starsEarned[i]);
			starsTier2[4 - i].SetActive(PersistentDataManager.Instance.levelData[Id].starsEarnedHM1[i]);
			starsTier3[4 - i].SetActive(PersistentDataManager.Instance.levelData[Id].starsEarnedHM2[i]);
		}
		starsTier1[0].SetActive(PersistentDataManager.Instance.levelData[Id].enemyStarEarned);
		starsTier2[0].SetActive(PersistentDataManager.Instance.levelData[Id].enemyStarEarnedHM1);
		starsTier3[0].SetActive(PersistentDataManager.Instance.levelData[Id].enemyStarEarnedHM2);
	}
}
