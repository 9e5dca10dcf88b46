/*
 * Enables cheat mode and reveals the cheat button on exactly the eighth press; later presses
 * change nothing.
 */
using UnityEngine;

public class CheatModeEnabler : MonoBehaviour
{
    public GameObject cheatButton;
    int pressCount = 0;
    public void OnCheatButton()
    {
        pressCount++;
        if (pressCount == 8)
        {
            PritaLor.GameManager.gm.cheatMode = true;
            cheatButton.SetActive(true);
            Debug.Log("Cheat Mode enabled");
        }
    }
}
