/*
 * In-game HUD controller that forwards rage, fire breath and left/right button events to the
 * player's PlayerUserControl, which it finds by the "Godzilla" tag at start. It exposes itself
 * through a static instance and shows the frame counter only in cheat mode. The first press of
 * either direction plays a hide animation on both control buttons, once.
 */
using UnityEngine;
using UnityEngine.UI;
using PritaLor;
using DG.Tweening;

public class UIIngameController : MonoBehaviour
{
    public Button rageButton;
    public Button fireBreathButton;
    public Text coinsText;
    public Text scoreText;
    public Image hpBar;
    public Text hpText;

    public GameObject fpsCounter;

    public UIIngameWin uiIngameWin;
    public UIIngameShop uiShop;
    public UIInfoLabel windowCollect;
    public UIWindowWatchReward windowWatchAD;
    public UINoVideo windowNoVideo;
    public UIInfoLabel windowInfo;

    public GameObject leftButton;
    public GameObject rightButton;
    private bool isButtonsPressed = false;

	private PlayerUserControl playerControl;

	/// <summary>
	/// Set in Awake, so if several controllers exist the last one to wake wins.
	/// </summary>
	public static UIIngameController instance;

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor. It fills references by
	/// scene object names, and a missing object makes GetComponent fail on null.
	/// </summary>
	private void Reset()
    {
        rageButton = GameObject.Find("RageButton").GetComponent<Button>();
        coinsText = GameObject.Find("TextRadiationCounter").GetComponent<Text>();
        scoreText = GameObject.Find("GameScoreText").GetComponent<Text>();
        fpsCounter = GameObject.Find("FramerateCounter");
    }

    void Start () {
		playerControl = GameObject.FindGameObjectWithTag("Godzilla").GetComponent<PlayerUserControl>();
        fpsCounter.SetActive(GameManager.gm.cheatMode);
	}

	public void OnRageButtonClick()
	{
		playerControl.OnRageButtonClick();
	}

    public void OnFireBreathButtonClick()
    {
        playerControl.OnFireBreathButtonClick();
    }

    public void OnLeftButtonUp()
    {
        playerControl.OnLeftButtonUp();
    }
    public void OnLeftButtonDown()
	{
		playerControl.OnLeftButtonDown();
        if (!isButtonsPressed)
        {
            SendButtonsToFade();
        }
	}

    public void OnRightButtonUp()
    {
        playerControl.OnRightButtonUp();
    }
	public void OnRightButtonDown()
	{
		playerControl.OnRightButtonDown();
        if (!isButtonsPressed)
        {
            SendButtonsToFade();
        }
    }

    /// <summary>
    /// isButtonsPressed is never cleared here, so the hide animation plays only once per
    /// controller.
    /// </summary>
    private void SendButtonsToFade()
    {
        if (isButtonsPressed)
        {
            return;
        }
        leftButton.GetComponent<Animator>().Play("ControlButton_Hide");
        rightButton.GetComponent<Animator>().Play("ControlButton_Hide");
        isButtonsPressed = true;
    }
}
