/*
 * Opens the assigned coming-soon window when clicked, which pauses the game.
 */
using UnityEngine;

public class UIComingSoonButtonWidget : MonoBehaviour
{
    public UIBaseWindow windowComingSoon;

    public void OnClick()
    {
        windowComingSoon.Show();
    }
}
