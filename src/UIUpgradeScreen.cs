/*
 * Upgrade window that refreshes each active UIBuyUpgradeWidget under upgradeContainer on Start and
 * on each Show. It clears upgradeComplete first so each widget works it out again. Show also sets
 * Time.timeScale back to 1.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIUpgradeScreen : UIBaseWindow
{
	public GameObject upgradeContainer;

	void Start ()
	{
		RefreshWidgets();
	}
	
	public override void Show()
	{
		RefreshWidgets();
		base.Show();
		Time.timeScale = 1;
	}

	public void RefreshWidgets()
	{
		foreach (UIBuyUpgradeWidget item in upgradeContainer.GetComponentsInChildren(typeof (UIBuyUpgradeWidget), false))
		{
			item.upgradeComplete = false;
			item.RefreshWidget();
		}
	}
}
