/*
 * Reports purchase results from the IAP singleton. On success it shows the added rads, plus rage
 * for the starter pack, and refreshes the displayed counts from persistent data; on failure it
 * shows an error message.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIAPListener : MonoBehaviour
{
    
    public UIInfoLabel windowInfo;
    public Text gameCashText;
    public Text gameRageText;

    /// <summary>
    /// Subscribing on enable and removing on disable keeps results from reaching a disabled
    /// listener.
    /// </summary>
    void OnEnable()
    {
        IAP.Instance.onPurchaseResult += OnPurchaseResult;
    }

    void OnDisable()
    {
        IAP.Instance.onPurchaseResult -= OnPurchaseResult;
    }

    void OnPurchaseResult(string productId, bool success, int coinCount, int rageCount)
    {
        if (success)
        {
            if (productId == IAP.kProductStarterPack)
            {
                windowInfo.ShowInfo("Added +" + coinCount + " rads and +" + rageCount + " rage");
            }
            else
            {
                windowInfo.ShowInfo("Added +" + coinCount + " rads");
            }
            gameCashText.text = PersistentDataManager.Instance.coinCount.ToString();
            // The rage text is updated only when it is assigned.
            if (gameRageText != null)
            {
                gameRageText.text = PersistentDataManager.Instance.rageCount.ToString();
            }
        }
        else
        {
            windowInfo.ShowInfo("Something went wrong, ARRR...");
        }
    }
}
