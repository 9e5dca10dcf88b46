/*
 * Offers a rewarded video for one extra firebreath. If a video is loaded, it subscribes the
 * callback and then shows the video; otherwise it opens the player's no-video window. The callback
 * removes itself first, so it handles one video, and grants the firebreath only when isFinished is
 * true.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIWindowWatchReward : UIBaseWindow
{
	public void OnWatchClick()
	{
		PlayerColliderScript godzillaCollite = GameObject.FindGameObjectWithTag("Godzilla").GetComponent<PlayerColliderScript>();
		if(AdManager.Instance.IsRewardedVideoLoaded() == true)
		{
			Hide();
			// Subscribed before ShowRewardedVideo so the result cannot arrive with no handler
			// attached.
			AdManager.Instance.onRewardedVideoCallback += OnRewardedVideoPlusFirebreath;
			AdManager.Instance.ShowRewardedVideo();
		}
		else
		{
			Hide();
			godzillaCollite.uiController.windowNoVideo.Show();
		}
	}

	public void OnRewardedVideoPlusFirebreath(bool isFinished)
	{
		AdManager.Instance.onRewardedVideoCallback -= OnRewardedVideoPlusFirebreath;

		if(isFinished == true)
		{
			print("Firebreath +1");
			PersistentDataManager.Instance.firebreathCount++;
			PersistentDataManager.Instance.Save();
		}
	}
}
