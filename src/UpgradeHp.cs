/*
 * Upgrade widget for the hp level, set up like the firebreath one, that also shows the current
 * value and the gain at the next level. valuesArray is read at index level up to
 * priceArray.Length, so it needs at least one more entry than priceArray. With values 100, 120,
 * 150 at level 1 it shows 120 and "+ 30". On the last value the gain text is not updated.
 */
using UnityEngine;

using UnityEngine.UI;

public class UpgradeHp : UIBuyUpgradeWidget
{
	public override void RefreshWidget()
	{
		int level = PersistentDataManager.Instance.godzillaStats.hpLevel;
		int[] priceArray = UpgradesManager.instance.hpUpgrade.priceArray;
		float[] valuesArray = UpgradesManager.instance.hpUpgrade.valuesArray;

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
		valueText.text = valuesArray[level] + " " + valueDesc;

		if(level + 1 < valuesArray.Length)
		{
			valueAddText.text = "+ " + (valuesArray[level + 1] - valuesArray[level]) + " " + valueDesc;
		}
		base.RefreshWidget();
	}

	public override void ApplyUpgrade ()
	{
		if(PersistentDataManager.Instance.godzillaStats.hpLevel < UpgradesManager.instance.hpUpgrade.priceArray.Length)
		{
			PersistentDataManager.Instance.coinCount -= upgradePrice;
			PersistentDataManager.Instance.godzillaStats.hpLevel++;
		}
		base.ApplyUpgrade();
	}
}
