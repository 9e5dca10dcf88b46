/*
 * Upgrade widget for the firebreath level, where the level is an index into the price array. With
 * 3 prices at level 1, the price is priceArray[1], the text reads "Level: 1/3" and the bar fills
 * to about 0.33. At or above the array length it marks the upgrade complete, holds the level at
 * the length and leaves the price unchanged. ApplyUpgrade charges and raises the level only below
 * the maximum.
 */
using UnityEngine;

using UnityEngine.UI;

public class UpgradeFirebreath : UIBuyUpgradeWidget
{
	public override void RefreshWidget()
	{
		int level = PersistentDataManager.Instance.godzillaStats.firebreathLevel;
		int[] priceArray = UpgradesManager.instance.firebreathUpgrade.priceArray;
		
		if(level >= priceArray.Length)
		{
			upgradeComplete = true;
			level = priceArray.Length;
		}
		else
		{
			upgradePrice = priceArray[level];
		}

		levelText.text = "Level: " + level + "/" + priceArray.Length;
		if(progressImage != null)
		{
			progressImage.fillAmount = (float)level / (float)priceArray.Length;
		}

		base.RefreshWidget();
	}

	public override void ApplyUpgrade ()
	{
		if(PersistentDataManager.Instance.godzillaStats.firebreathLevel < UpgradesManager.instance.firebreathUpgrade.priceArray.Length)
		{
			PersistentDataManager.Instance.coinCount -= upgradePrice;
			PersistentDataManager.Instance.godzillaStats.firebreathLevel++;
		}
		base.ApplyUpgrade();
	}
}
