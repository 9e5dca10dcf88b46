/*
 * Shop window that sells coin packs and a starter pack through IAP, and sells rage for coins. Each
 * Show and each UpdateUI refreshes the localized prices. They also hide the starter bundle and its
 * two side buttons once starterPackPurchased is set. UpdateUI then invokes onShopOperation, which
 * the map screen uses to redraw its coin count. The real-money buy methods hide the window, call
 * IAP, and refresh right after the call returns.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIShopScreen : UIBaseWindow
{
	public UIWindowNoCoins windowNoCoins;
	public UIInfoLabel windowInfo;
	public delegate void OnShopOperation();
	public OnShopOperation onShopOperation;
	public UITabSelectorWidget tabSelector;

	public GameObject starterBundle;
	public GameObject buttonCashLeft;
	public GameObject buttonCashRight;
	public Text priceStarter;
	public Text price500;
	public Text price2000;
	public Text price5000;

	public override void Show ()
	{
		UpdateInAppState();
		base.Show();
	}

	private void UpdateInAppState()
	{
		if(priceStarter != null)
		{
			string productPrice = IAP.Instance.GetProductLocalizedPriceString(IAP.kProductStarterPack);
			// An empty price string leaves the text already set on the label.
			if(productPrice != string.Empty)
			{
				priceStarter.text = productPrice;
			}
		}
		if(price500 != null)
		{
			string productPrice = IAP.Instance.GetProductLocalizedPriceString(IAP.kProductGold500);
			if(productPrice != string.Empty)
			{
				price500.text = productPrice;
			}
		}
		if(price2000 != null)
		{
			string productPrice = IAP.Instance.GetProductLocalizedPriceString(IAP.kProductGold2000);
			if(productPrice != string.Empty)
			{
				price2000.text = productPrice;
			}
		}
		if(price5000 != null)
		{
			string productPrice = IAP.Instance.GetProductLocalizedPriceString(IAP.kProductGold5000);
			if(productPrice != string.Empty)
			{
				price5000.text = productPrice;
			}
		}


		if(PersistentDataManager.Instance.starterPackPurchased == true)
		{
			starterBundle.SetActive(false);
			buttonCashLeft.SetActive(false);
			buttonCashRight.SetActive(false);
		}
		else
		{
			starterBundle.SetActive(true);
			buttonCashLeft.SetActive(true);
			buttonCashRight.SetActive(true);
		}
	}

	public virtual void UpdateUI()
	{
		UpdateInAppState();

		// The callback can have no subscribers, so it is only invoked when set.
		if (onShopOperation != null)
		{
			onShopOperation.Invoke();
		}
	}

	public void BuyStarterPack()
	{
		Hide();
		IAP.Instance.BuyStarterPack();
		UpdateInAppState();
		UpdateUI();
	}
	public void Buy500Rads()
	{
		Hide();
		IAP.Instance.Buy500Gold();
		UpdateUI();
	}
	public void Buy2000Rads()
	{
		Hide();
		IAP.Instance.Buy2000Gold();
		UpdateUI();
	}
	public void Buy5000Rads()
	{
		Hide();
		IAP.Instance.Buy5000Gold();
		UpdateUI();
	}

	private void BuyRage(int coinCost, int rageCount)
	{
		Hide();

		// Example: Buy5Rage with exactly 1000 coins leaves 0 coins, adds 5 rage and saves. With
		// 999 coins the no-coins window opens instead. The shop is hidden in both cases.
		if(PersistentDataManager.Instance.coinCount >= coinCost)
		{
			PersistentDataManager.Instance.coinCount -= coinCost;
			PersistentDataManager.Instance.rageCount += rageCount;
			PersistentDataManager.Instance.Save();
			
			windowInfo.ShowInfo("Added +" + rageCount + " rage");
			UpdateUI();
		}
		else
		{
			windowNoCoins.Init();
		}
	}


	public void Buy5Rage()
	{
		BuyRage(1000, 5);
	}
	public void Buy20Rage()
	{
		BuyRage(3900, 20);
	}
	public void Buy50Rage()
	{
		BuyRage(8000, 50);
	}

	public void Cheat5000Rads()
	{
		// Adds 5000 coins directly, saves, and refreshes like a purchase.
		PersistentDataManager.Instance.coinCount+=5000;
		PersistentDataManager.Instance.Save();
		UpdateUI();
	}
}
