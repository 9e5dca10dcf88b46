/*
 * Shows a lock and a countdown while secondsLeft is positive, counting it down by frame time, and
 * hides the lock once it reaches zero or below.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardButton : MonoBehaviour
{

    public GameObject lockImage;
    public Text cooldownText;
    public float secondsLeft;

    void Update()
    {
        if (secondsLeft > 0)
        {
            if (!lockImage.activeSelf)
            {
                lockImage.SetActive(true);
            }
            cooldownText.text = SecondsToTimeFormat(secondsLeft);
            secondsLeft -= Time.deltaTime;
        }
        else
        {
            if (lockImage.activeSelf)
            {
                lockImage.SetActive(false);
            }
        }
    }
    string SecondsToTimeFormat(float _seconds)
    {
        string textDate;
        // Example: 3725 seconds gives hours 01, minutes floor(125/60) = 02 and seconds 05, joined
        // as "01:02" with "05" on a new line.
        textDate = Mathf.Floor((_seconds / 3600)).ToString("00");
        textDate += ":" + (Mathf.Floor((_seconds - Mathf.Floor(_seconds / 3600) * 3600) / 60)).ToString("00");
        textDate += "\n" + (Mathf.Floor(_seconds % 60)).ToString("00");
        return textDate;
    }
}
