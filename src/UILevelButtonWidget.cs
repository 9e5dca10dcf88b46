using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UILevelButtonWidget : MonoBehaviour
{
	public int levelId;
	public Button btnPlay;
	public Text textId;
	public UIWindowPlay windowPlay;
	public UIWindowLocked windowLocked;
	public GameObject imgLock;
	public GameObject starsNormal;
	public GameObject[] starsTier1;
	public GameObject starsHM1;
	public GameObject[] starsTier2;
	public GameObject starsHM2;
	public GameObject[] starsTier3;
	public Text starsEarnedText;
	public Text starsNeededText;
	public GameObject exclamationIcon;

	/// <summary>
	/// Level ids shown to the player start at 1, while persistent level data is indexed from 0.
	/// A locked level opens its unlock window.
	/// </summary>
	public void OnClick ()
	{
		int levelIndex = levelId - 1;

		if (PersistentDataManager.Instance.levelData[levelIndex].unlocked)
		{
			windowPlay.Init(levelIndex);
		}
		else
		{
			windowLocked.Init(levelIndex);
		}
	}

	void Start ()
	{
		textId.text = "Level " + levelId;
	}
}
