/*
 * Builds a bare shop screen and a purchase listener with their labels. It then drives coin
 * purchases, store purchases and the no-ads product against a stubbed store module, checking
 * labels, counters, ad state and the saved files. Build must run first so the managers exist and
 * one frame has started the components.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	UIShopScreen s;
	UIIAPListener l;
	static PersistentDataManager P => PersistentDataManager.Instance;
	string Info => l.windowInfo.infoText.text;

	void Build()
	{
		Managers();
		s = Make<UIShopScreen>("Shop");
		s.windowNoCoins = Make<UIWindowNoCoins>();
		s.windowNoCoins.gameObject.SetActive(false);
		s.windowInfo = Make<UIInfoLabel>();
		s.windowInfo.infoText = Make<Text>();
		s.starterBundle = new GameObject();
		s.buttonCashLeft = new GameObject();
		s.buttonCashRight = new GameObject();
		s.priceStarter = Make<Text>();
		s.price500 = Make<Text>();
		s.price2000 = Make<Text>();
		s.price5000 = Make<Text>();
		l = Make<UIIAPListener>();
		l.windowInfo = s.windowInfo;
		l.gameCashText = Make<Text>();
		l.gameRageText = Make<Text>();
		EngineHost.Frame();
	}

	/// <summary>
	/// Reads one top-level field straight from state.json, which shows the value was saved and not
	/// only held in memory.
	/// </summary>
	JsonElement Saved(string f) => JsonDocument.Parse(File.ReadAllText(Path.Combine(saveDir, "state.json"))).RootElement.GetProperty(f);

	[Fact]
	public void ShowPutsTheStorePricesInTheLabels()
	{
		var p = StandardPurchasingModule.prices;
		// Prices are registered before Build so that Show writes them as "amount currency".
		p["starterpack"] = 1.99m; p["gold500"] = 0.99m; p["gold2000"] = 2.99m; p["gold5000"] = 5.99m;
		StandardPurchasingModule.currency = "EUR";
		Build();
		s.Show();
		Assert.Equal(new[] { "1.99 EUR", "0.99 EUR", "2.99 EUR", "5.99 EUR" }, new[] { s.priceStarter, s.price500, s.price2000, s.price5000 }.Select(t => t.text));
		Assert.True(s.IsActive() && s.starterBundle.activeSelf && s.buttonCashLeft.activeSelf);
		// Showing the shop pauses the game.
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void RageCostsCoinsAndShortOfCoinsOpensNoCoins()
	{
		Build();
		int ops = 0;
		s.onShopOperation += () => ops++;
		// The cheat funds the account; the 5- and 20-rage packs then take rage from 1 to 26 and
		// leave 100 coins, and each of the three operations fires onShopOperation.
		s.Cheat5000Rads();
		s.Buy5Rage();
		Assert.Equal("Added +5 rage", Info);
		s.Buy20Rage();
		Assert.Equal((100, 26, 3), (P.coinCount, P.rageCount, ops));
		Assert.Equal((100, 26), (Saved("coinCount").GetInt32(), Saved("rageCount").GetInt32()));
		Assert.False(s.windowNoCoins.IsActive());
		// With 100 coins the 50-rage pack opens the no-coins window and changes nothing, not even
		// the info text.
		s.Buy50Rage();
		Assert.True(s.windowNoCoins.IsActive());
		Assert.Equal((100, 26, 3, "Added +20 rage"), (P.coinCount, P.rageCount, ops, Info));
	}

	[Fact]
	public void AnUnpaidStoreAnswerShowsSomethingWentWrongAndChangesNothing()
	{
		Build();
		// Without paying set, the store answers unpaid for each of the five products.
		foreach (Action buy in new Action[] { s.Buy500Rads, s.Buy2000Rads, s.Buy5000Rads, s.BuyStarterPack, IAP.Instance.BuyNoADS })
		{
			l.windowInfo.infoText.text = "";
			buy();
			Assert.Equal("Something went wrong, ARRR...", Info);
		}
		// Nothing changes: no coins, rage stays 1, no starter pack, ads still on, and no system
		// info file is written.
		Assert.Equal((0, 1, false, true, ""), (P.coinCount, P.rageCount, P.starterPackPurchased, AdManager.Instance.is_ads, l.gameCashText.text));
		Assert.True(s.starterBundle.activeSelf);
		Assert.False(File.Exists(Path.Combine(saveDir, "systeminfo.xml")));
	}

	[Fact]
	public void APayingStoreAddsCoinsAndTheStarterPackHidesItsBundle()
	{
		Build();
		// Toggling the listener's object runs its OnDisable and OnEnable before the purchases
		// start.
		l.gameObject.SetActive(false);
		l.gameObject.SetActive(true);
		StandardPurchasingModule.paying = true;
		s.Buy500Rads();
		s.Buy2000Rads();
		s.Buy5000Rads();
		// Info shows only the last purchase, while the cash label shows the 15000 total.
		Assert.Equal(("Added +10000 rads", "15000"), (Info, l.gameCashText.text));
		// The starter pack adds 500 coins and 5 rage, is saved, and hides the bundle and both cash
		// buttons.
		s.BuyStarterPack();
		Assert.Equal(("Added +500 rads and +5 rage", "15500", "6"), (Info, l.gameCashText.text, l.gameRageText.text));
		Assert.Equal((15500, true), (Saved("coinCount").GetInt32(), Saved("starterPackPurchased").GetBoolean()));
		Assert.False(s.starterBundle.activeSelf || s.buttonCashLeft.activeSelf || s.buttonCashRight.activeSelf);
	}

	[Fact]
	public void NoAdsRemovesAdsNowAndOnTheNextStart()
	{
		Build();
		AdManager a = AdManager.Instance;
		a.ShowBanner();
		StandardPurchasingModule.paying = true;
		// Buying no-ads turns ads off at once, so later banner and interstitial calls show
		// nothing, and it writes systeminfo.xml.
		IAP.Instance.BuyNoADS();
		a.ShowBanner();
		a.ShowInterstitial();
		Assert.Equal((false, false, 0), (a.is_ads, Appodeal.bannerShowing, Appodeal.interstitialsShown));
		Assert.True(File.Exists(Path.Combine(saveDir, "systeminfo.xml")));
		UnityEngine.Object.Destroy(a.gameObject);
		EngineHost.Frame();
		Appodeal.Reset();
		// Managers rebuilt after the AdManager is destroyed still find ads off, and nothing loads.
		Managers();
		EngineHost.Frame();
		Assert.False(AdManager.Instance.is_ads || AdManager.Instance.IsRewardedVideoLoaded());
		Assert.False(Appodeal.isLoaded(Appodeal.INTERSTITIAL | Appodeal.BANNER_VIEW));
	}

	[Fact]
	public void RestorePurchasesNeedsAStoreAndAnApplePlatform()
	{
		var log = new StringWriter();
		TextWriter o = Console.Out;
		Console.SetOut(log);
		Scenes.GameManager();
		// Call order matters: before the first frame the store is not initialised, on Android
		// restore is not supported, and on iPhone it goes ahead.
		IAP.Instance.RestorePurchases();
		EngineHost.Frame();
		IAP.Instance.RestorePurchases();
		Application.platform = RuntimePlatform.IPhonePlayer;
		IAP.Instance.RestorePurchases();
		Console.SetOut(o);
		Assert.Matches("(?s)FAIL. Not initialized.*Not supported on this platform. Current = Android.*continuing: True", log.ToString());
	}
}
