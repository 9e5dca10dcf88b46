/*
 * Flips the saved mute flag, saves it, tells SoundManager to toggle, and swaps the two icon
 * objects. soundOn is active while muted and soundOff while unmuted, and each is skipped when
 * unassigned.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UISoundToggle : MonoBehaviour {
	public GameObject soundOn;
	public GameObject soundOff;

	void Start ()
	{
		UpdateSoundButton();
	}

	void UpdateSoundButton()
	{
		if(soundOn != null)
		{
			soundOn.SetActive(PersistentDataManager.Instance.soundMuted);
		}
		if(soundOff != null)
		{
			soundOff.SetActive(!PersistentDataManager.Instance.soundMuted);
		}
	}

	public void OnToggleSound()
	{
		PersistentDataManager.Instance.soundMuted = !PersistentDataManager.Instance.soundMuted;
		PersistentDataManager.Instance.Save();
		SoundManager.Instance.ToggleMute();
		UpdateSoundButton();
	}
}
