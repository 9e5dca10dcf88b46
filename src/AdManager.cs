/*
 * Wraps the Appodeal SDK as a scene singleton that shows banners, interstitials and rewarded
 * videos and receives their callbacks. Awake keeps the first instance and destroys later ones,
 * then Init either turns ads off when a marker file exists in persistent data or starts the
 * coroutine that registers this object as listener and initializes the SDK. RemoveAds writes that
 * same marker file, so ads stay off on later launches. Rewarded video results reach other code
 * through onRewardedVideoCallback, which fires when the video closes.
 */
using System.Collections;
using System.Collections.Generic;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using DG.Tweening;
using System.IO;
using PritaLor;

public class AdManager : MonoBehaviour, IBannerAdListener, IInterstitialAdListener, IRewardedVideoAdListener
{
    private const string appKey = "YOUR_APPODEAL_APP_KEY";
	
	/// <summary>
	/// Receives the isFinished flag Appodeal passes when a rewarded video closes.
	/// </summary>
	public delegate void OnRewardedVideoWatched(bool isFinished);
	
	private static AdManager _instance;
    public static AdManager Instance
    {
        get
        {
            // The getter only logs when no instance exists and still returns null, so callers
            // reaching it before Awake get null.
            if (_instance == null)
            {
                Debug.LogError("AdManager not present in the scene. Please add GameManager object");
            }
            return _instance;
        }
    }

    public OnRewardedVideoWatched onRewardedVideoCallback;
    public bool is_ads = true;

	[Range(0, 1), Header("Interstitial Probability If Lost")]
	public float interstitialOnLevelLost = 0.75f;

	[Range(0, 1), Header("Interstitial Probability If Won")]
	public float interstitialOnLevelWon = 1;

    void Awake()
    {
        // A later AdManager destroys its own GameObject; the warning is skipped if that object
        // also has a GameManager component.
        if (_instance != null)
        {
            if (GetComponent<GameManager>() == null)
                Debug.LogWarning("More than one AdManager in the scene");

            Destroy(gameObject);
        }
        else
        {
            _instance = this;
            _instance.Init();
        }
    }

    private void Start()
    {
        // Requests a rewarded video at Start, after Awake has run Init; onRewardedVideoFinished
        // caches the next one.
        Appodeal.cache(Appodeal.REWARDED_VIDEO);
    }

	void Init()
    {
        // Only the existence of this file marks ads as removed, not its content; RemoveAds creates
        // it.
        if (File.Exists(Application.persistentDataPath + "/systeminfo.xml"))
        {
            is_ads = false;
        }
        else
        {
            StartCoroutine(DoStart());
        }
    }
	
	IEnumerator DoStart ()
	{
        Appodeal.disableNetwork("yandex");
        Appodeal.disableNetwork("inmobi");
        
		Appodeal.setBannerCallbacks(this);
		Appodeal.setInterstitialCallbacks(this);
		Appodeal.setRewardedVideoCallbacks(this);
		
	    Appodeal.disableLocationPermissionCheck();
	    Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER_VIEW | Appodeal.REWARDED_VIDEO);
	    yield return null;
	}

	void PauseOnVideo(bool isPause)
	{
	}

	#region Banner
	
	public void ShowBanner()
	{
		Debug.Log("Banner: on");
		// Only showing depends on is_ads; HideBanner hides regardless of it.
		if (is_ads)
		{
			Appodeal.showBannerView(Appodeal.BANNER_BOTTOM, Appodeal.BANNER_HORIZONTAL_CENTER, "banner_view");
		}
    }
	
	public void HideBanner()
	{
		Debug.Log("Banner: off");
		Appodeal.hide(Appodeal.BANNER);
	}

	public void onBannerLoaded (bool precache)
	{
        print ("banner loaded");
    }
	
	public void onBannerFailedToLoad ()
	{
        print ("banner failed");
    }
	
	public void onBannerShown ()
	{
        print ("banner opened");
    }
	
	public void onBannerClicked ()
	{
        print ("banner clicked");
    }
	
	#endregion

	#region Interstitial

	public void ShowInterstitial()
	{
		if (is_ads)
		{
			// When no interstitial is loaded the request is dropped, not queued.
			if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
			{
				Appodeal.show(Appodeal.INTERSTITIAL);
			}
		}
	}

	public void onInterstitialLoaded (bool isPrecache)
	{
		print ("Interstitial loaded");
	}
	
	
	public void onInterstitialFailedToLoad ()
	{
		print ("Interstitial failed");
    }
	
	public void onInterstitialShown ()
	{
		print ("Interstitial opened");
		PauseOnVideo(true);
		MuteSounds();
	}
	
	public void onInterstitialClosed ()
	{
		print ("Interstitial closed");
		PauseOnVideo(false);
		TurnBackSounds();
	}
	
	public void onInterstitialClicked ()
	{
		print ("Interstitial clicked");
		// A click restores the same state as closing the interstitial.
		PauseOnVideo(false);
		TurnBackSounds();
	}

	#endregion

	#region RewardedVideo
	
	public void ShowRewardedVideo()
	{
		if (IsRewardedVideoLoaded())
		{
			Appodeal.show(Appodeal.REWARDED_VIDEO);
		}
    }
	
	public bool IsRewardedVideoLoaded()
	{
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }
	
	// Called when rewarded video is downloaded and can be shown
	public void onRewardedVideoLoaded ()
        {
            print ("Rewarded Video loaded");
        }

	// Called when rewarded video attempt to load fail
	public void onRewardedVideoFailedToLoad ()
        {
            print ("Rewarded Video failed to load");
        }

	// Called when rewarded video is shown
	public void onRewardedVideoShown ()
        {
            print ("Rewarded Video shown");
            PauseOnVideo(true);
			MuteSounds();
        }

	// Called when rewarded video watching is finished or cancelled
	public void onRewardedVideoClosed (bool isFinished)
        {
            print ("Rewarded Video closed, finished:" + isFinished);
            PauseOnVideo(false);
			TurnBackSounds();

			// Subscribers are called after sound is restored; the null check avoids invoking an
			// empty delegate.
			if (onRewardedVideoCallback != null)
			{
				onRewardedVideoCallback(isFinished);
			}
        }

	// Called when rewarded video watched to its end
	public void onRewardedVideoFinished (int amount, string name)
        {
            print ("Rewarded Video finished, amount:" + amount + ", name:" + name);
            PauseOnVideo(false);
			TurnBackSounds();
            // Caches the next rewarded video so IsRewardedVideoLoaded can become true again.
            Appodeal.cache(Appodeal.REWARDED_VIDEO);
        }

    #endregion
    
    public void RemoveAds()
    {
        Appodeal.hideBannerView();
        is_ads = false;
        // Writes a single 0; Init checks only that the file exists.
        StreamWriter writer = new StreamWriter(Application.persistentDataPath + "/systeminfo.xml");
        writer.WriteLine(0);
        writer.Close();
    }

    void MuteSounds()
    {
    }
	
	void TurnBackSounds()
	{
	}
}
