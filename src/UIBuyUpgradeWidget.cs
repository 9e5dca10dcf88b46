/*
 * One upgrade entry in the shop. A buy press applies the upgrade when the stored coin count covers
 * the price, and otherwise opens the no-coins window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuyUpgradeWidget : MonoBehaviour
{
    public Image progressImage;
    public Button buyButton;
    public Text priceText;
    public Text levelText;

    public string valueDesc;

    public int valueStart = 0;
    public int valueMax = 0;

    public Text valueText;
    public Text valueAddText;

    public int upgradePrice = 0;

    public bool upgradeComplete = false;

    public UIMapScreen uiMapScreen;

    public void OnBuyPressed ()
    {
        if (PersistentDataManager.Instance.coinCount >= upgradePrice)
        {
            ApplyUpgrade();
        }
        else{
            uiMapScreen.windowNoCoins.Show();
        }
    }

    /// <summary>
    /// The base step only saves persistent data and refreshes the map screen's cash and hint. It is
    /// virtual, so each upgrade type can add its own effect.
    /// </summary>
    public virtual void ApplyUpgrade()
    {
        PersistentDataManager.Instance.Save();

        // The hint is hidden, and the refresh in UpdateCash shows it again while an upgrade is
        // still affordable.
        uiMapScreen.upgradeExclamation.Hide();
        uiMapScreen.UpdateCash();
    }

    public virtual void RefreshWidget()
    {
        priceText.text = upgradePrice.ToString();
        // This only ever shows the hint; hiding it is left to ApplyUpgrade, so the hint stays up
        // while any refreshed widget is affordable.
        if (PersistentDataManager.Instance.coinCount >= upgradePrice && !upgradeComplete)
        {
            uiMapScreen.upgradeExclamation.Show();
        }
        buyButton.gameObject.SetActive(!upgradeComplete);
    }
}
