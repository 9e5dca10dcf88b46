/*
 * Holds references to one task row's text, image and status objects and has no behavior.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;


public class UITaskStatWidget : MonoBehaviour
{
	public Text taskText;
	public Text incomeText;
	public Image imgTask;
	public GameObject doneImage;
	public GameObject failedImage;
	public GameObject starImage;
}
