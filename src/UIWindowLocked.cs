/*
 * Popup for a locked level. Init stores the 0-based index and shows the coin cost and the stars
 * still needed: a cost of 20 with 14 stars reads "earn 6 more stars". Unlocking with coins deducts
 * the cost, sets and saves the flag, and redraws the map buttons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIWindowLocked : UIBaseWindow
{
	public UIMapScreen mapscreen;
	public UIWindowNoCoins windowNoCoins;
	public Text levelUnlockButtonText;
	public Text unlockText;
	int Id;

	public void Init(int iD)
	{
		Id = iD;
		Show();
		UpdateLocker();
		// Uses mapscreen.totalStars, so the map's star total must already be current.
		unlockText.text = "earn " + (LevelManager.Instance.levels[Id].unlockStarsCost - mapscreen.totalStars) + " more stars to unlock";
	}

	public void UnlockPressed()
	{
		// Having exactly the cost is enough.
		if (PersistentDataManager.Instance.coinCount >= LevelManager.Instance.levels[Id].unlockCost)
		{
			PersistentDataManager.Instance.coinCount -= LevelManager.Instance.levels[Id].unlockCost;
			mapscreen.UpdateCash();
			PersistentDataManager.Instance.levelData[Id].unlocked = true;
			PersistentDataManager.Instance.Save();
			mapscreen.UpdateLevelButtons();
			Hide();
		}
		else
		{
			windowNoCoins.Init();
		}
	}

	void UpdateLocker()
	{
		levelUnlockButtonText.text = LevelManager.Instance.levels[Id].unlockCost.ToString();
	}
}
