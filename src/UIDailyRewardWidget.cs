/*
 * Inspector references for one day's tile in the daily reward window; day is its zero-based index
 * into the reward list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDailyRewardWidget : MonoBehaviour
{
    public int day;
    public GameObject frame_ac;
    public GameObject frame_in;

    public Color colorTaken;
    public Color colorCurrent;
    public Color colorNext;

    public Text dayText;
    public Text valueText;
    public GameObject checkMark;
}
