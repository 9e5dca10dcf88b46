/*
 * Notification marker that starts hidden on Awake and is toggled by Show and Hide.
 */
using UnityEngine;

public class UIExclamationWidget : MonoBehaviour
{
    void Awake()
    {
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
