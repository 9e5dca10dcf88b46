/*
 * Base for modal windows: showing one pauses the game by setting timeScale to 0, hiding one
 * restores normal speed, and clicks play a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBaseWindow : MonoBehaviour
{
    public bool IsActive()
    {
        return gameObject.activeSelf;
    }

    public virtual void Show()
    {
        Time.timeScale = 0;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        Time.timeScale = 1f;
        gameObject.SetActive(false);
    }

    public void OnClick()
    {
        SoundManager.Instance.Play("Click");
    }
}
