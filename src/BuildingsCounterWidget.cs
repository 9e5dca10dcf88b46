/*
 * Holds inspector references for a counter display: category icons, a task image, a star, counter
 * text and an animator, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingsCounterWidget : MonoBehaviour
{
    public GameObject imgHouses;
    public GameObject imgCars;
    public GameObject imgDefault;
    public GameObject imgBoats;
    public GameObject imgCopters;

    public Image imgTask;

    public GameObject imgStar;
    public Text raizedCounter;
    public Animator anim;
}
