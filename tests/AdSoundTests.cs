using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class AdSoundTests : GameTest
{
	/// <summary>
	/// Sources sit on children named like Sound1_Click, while Play and Stop take the short name
	/// such as Click.
	/// </summary>
	static AudioSource Src(string n) => SoundManager.Instance.transform.Find(n).GetComponent<AudioSource>();

	[Fact]
	public void AdsShowTheBannerInterstitialsAndRewardedVideos()
	{
		Managers();
		Make<ShowADBanner>();
		EngineHost.Frame();
		Assert.True(Appodeal.bannerShowing);
		AdManager a = AdManager.Instance;
		// Three requests, the last after caching an interstitial and setting is_ads to false, add
		// up to exactly one shown interstitial.
		a.ShowInterstitial();
		a.ShowInterstitial();
		Appodeal.cache(Appodeal.INTERSTITIAL);
		a.is_ads = false;
		a.ShowInterstitial();
		Assert.Equal(1, Appodeal.interstitialsShown);
		var r = new List<bool>();
		// Collects each reward callback: a full video gives true, then one closed early gives
		// false.
		a.onRewardedVideoCallback = r.Add;
		a.ShowRewardedVideo();
		Appodeal.closeVideoEarly = true;
		a.ShowRewardedVideo();
		Assert.Equal(new[] { true, false }, r);
		Assert.False(a.IsRewardedVideoLoaded());
	}

	[Fact]
	public void SoundManagerPlaysStopsAndStaysQuietWhileMuted()
	{
		Managers();
		SoundManager m = SoundManager.Instance;
		AudioSource click = Src("Sound1_Click"), music = Src("Sound0_music"), tick = Src("Sound2_ClockTick");
		Assert.True(music.isPlaying && music.loop);
		m.Play("Click");
		var log = new StringWriter();
		// Debug.LogWarning writes to Console.Out here, so the output is captured and the real
		// writer restored before asserting.
		TextWriter o = System.Console.Out;
		System.Console.SetOut(log);
		m.Play("Nope");
		System.Console.SetOut(o);
		Assert.Contains("Warning: SoundManager: No sound found (Nope)", log.ToString());
		m.PlayMusic("ClockTick");
		m.Stop("music");
		Assert.Equal((1, false, true), (click.oneShotCount, music.isPlaying, tick.isPlaying));
		m.StopAll();
		// Once muted, Play and PlayMusic change nothing: the one-shot count stays 1 and both
		// sources stay stopped.
		PersistentDataManager.Instance.soundMuted = true;
		m.Play("Click");
		m.PlayMusic("music");
		Assert.Equal((1, false, false), (click.oneShotCount, music.isPlaying, tick.isPlaying));
	}

	[Fact]
	public void SoundToggleSavesMuteSwapsGraphicsAndBringsMusicBack()
	{
		Managers();
		var t = Make<UISoundToggle>();
		t.soundOn = new GameObject();
		t.soundOff = new GameObject();
		EngineHost.Frame();
		AudioSource music = Src("Sound0_music");
		bool Saved() => JsonDocument.Parse(File.ReadAllText(Path.Combine(saveDir, "state.json"))).RootElement.GetProperty("soundMuted").GetBoolean();
		// Before any toggle, with sound on, soundOn is inactive and soundOff active.
		Assert.Equal((false, true), (t.soundOn.activeSelf, t.soundOff.activeSelf));
		t.OnToggleSound();
		Assert.Equal((true, false, true, false), (Saved(), music.isPlaying, t.soundOn.activeSelf, t.soundOff.activeSelf));
		t.OnToggleSound();
		Assert.Equal((false, true, false, true), (Saved(), music.isPlaying, t.soundOn.activeSelf, t.soundOff.activeSelf));
	}
}
