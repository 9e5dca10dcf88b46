/*
 * In-game shop that opens on the first tab. On each UI refresh it also shows the current coin
 * count and updates the player's rage button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIngameShop : UIShopScreen
{
    public Text coinsText;

    private PlayerColliderScript player;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Godzilla").GetComponent<PlayerColliderScript>();
        tabSelector.ChangeTab(0);
        UpdateUI();
    }

    public override void UpdateUI()
    {
        base.UpdateUI();
        coinsText.text = PersistentDataManager.Instance.coinCount.ToString();
        // player stays null if the tagged object lacks the component.
        if (player != null)
        {
            player.UpdateRageButton();
        }
        else
        {
            Debug.LogError("Player not set in UIIngameShop");
        }
    } 

}
