/*
 * Popup for too few coins. OpenShop hides it, shows the shop and selects the shop's second tab
 * (index 1).
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIWindowNoCoins : UIBaseWindow
{
	public UIShopScreen windowShop;

	public void OpenShop()
	{
		Hide();
		windowShop.Show();
		windowShop.tabSelector.ChangeTab(1);
	}

	public void Init()
	{
		Show();
	}
}
